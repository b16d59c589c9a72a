/*
 * Output node with a VRPlayerElement device choice. Its single gameObject port is served by a
 * delegate that GetDelegate creates on the first request and returns for any field name.
 */
using System;
using XNode;
using Caffeine.Flow.Graphs;
using Caffeine.Flow.Nodes.Actions;
using UnityEngine;

namespace Caffeine.Flow.Nodes.Player
{
    [Node.CreateNodeMenu("Flow/Player/VR Player")]
    public class TelraFen_VRPlayerGO : TelraFen_Node
    {

        [NodeEnum]
        public VRPlayerElement device;
        [Node.Output(backingValue = Node.ShowBackingValue.Never, typeConstraint = Node.TypeConstraint.Strict, dynamicPortList = false)]
        public GameObject gameObject = null;
        private Func<GameObject> output;

        public override Delegate GetDelegate(string fieldName)
        {
            if (output == null)
            {
                output = Output;
            }
            return output;
        }

        public GameObject Output()
        {
            return null;
        }
    }
}
