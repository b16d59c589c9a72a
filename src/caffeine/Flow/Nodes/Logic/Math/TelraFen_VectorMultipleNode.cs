/*
 * Flow-graph math node that scales a Vector3 input by a float and exposes the product through one
 * output port, with GetDelegate caching VectorMultiple as the delegate for every field name.
 */
using UnityEngine;
using XNode;

namespace Caffeine.Flow.Nodes.Logic.Math
{
    [CreateNodeMenu("Flow/Math/Vector Multiple")]
    public class TelraFen_VectorMultipleNode : TelraFen_Node
    {
        [Input(ShowBackingValue.Never, ConnectionType.Override)]
        public Vector3 a;
    
        [Input(ShowBackingValue.Unconnected, ConnectionType.Override)]
        public float b;
    
        [Output(ShowBackingValue.Never, ConnectionType.Multiple)]
        public Vector3 value;

        private System.Func<Vector3> outputValue;
        public override System.Delegate GetDelegate(string fieldName)
        {
            return outputValue ??= VectorMultiple;
        }

        // Return a scaled by b
        public Vector3 VectorMultiple()
        {
            NodePort rPort = GetInputPort("b");
            if (rPort.Connection != null)
            {
                // A connected b overwrites the serialized field; otherwise the inspector value is
                // used, e.g. a = (1,2,3) and b = 2 give (2,4,6).
                b = GetInputValue("b", default(float));
            }
            return GetInputValue("a", default(Vector3)) * b;
        }
    }
}
