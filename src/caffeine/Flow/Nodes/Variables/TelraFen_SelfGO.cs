/*
 * Exposes the gameObject field through one output port, served by a lazily cached delegate that is
 * returned for any requested field name.
 */
using System;
using UnityEngine;
using XNode;

namespace Caffeine.Flow.Nodes.Variables
{
    [CreateNodeMenu("Flow/Variables/Self")]
    public class TelraFen_SelfGO : TelraFen_Node
    {
        [Output(backingValue = ShowBackingValue.Never, dynamicPortList = false, typeConstraint = TypeConstraint.None)]
        public GameObject gameObject;

        private Func<GameObject> output;

        public override Delegate GetDelegate(string fieldName)
        {
            output ??= Output;

            return output;
        }

        public GameObject Output()
        {
            return gameObject;
        }

    }
}
