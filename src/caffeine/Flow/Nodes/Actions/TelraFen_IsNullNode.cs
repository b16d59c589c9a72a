/*
 * Exposes one boolean output that reports whether the GameObject arriving on the input port is
 * missing, reading that input fresh each time the cached output delegate runs.
 */
using DG.Tweening;
using System;
using UnityEngine;
using XNode;

namespace Caffeine.Flow.Nodes.Actions
{
    [Node.CreateNodeMenu("Flow/Actions/GameObject/IsNull")]
    public class TelraFen_IsNullNode : TelraFen_Node
    {
        [Output] public bool isNull;
        [Input(typeConstraint = TypeConstraint.Strict, backingValue = ShowBackingValue.Never, connectionType = ConnectionType.Override)] public GameObject GameObject;


        public override Delegate GetDelegate(string fieldName)
        {
            // fieldName is ignored, so every port asking receives this same cached delegate.
            return output ?? (output = Output);
        }

        private Func<bool> output;

        /// <summary>
        /// The connected value is stored back into the GameObject field before the check, and the
        /// null fallback makes an unconnected port report true.
        /// </summary>
        public bool Output()
        {
            GameObject = GetInputValue<GameObject>(nameof(GameObject), null);
            return (this.GameObject == null);
        }
    }
}
