using UnityEngine;
using XNode;

namespace Caffeine.Flow.Nodes.Logic.Math
{
    [CreateNodeMenu("Flow/Math/Dot Product")]
    public class TelraFen_VectorDotProductNode : TelraFen_Node
    {
        [Input(ShowBackingValue.Never, ConnectionType.Override)]
        public Vector3 a;
    
        [Input(ShowBackingValue.Never, ConnectionType.Override)]
        public Vector3 b;
    
        [Output(ShowBackingValue.Never, ConnectionType.Multiple)]
        public float value;

        private System.Func<float> outputValue;
        public override System.Delegate GetDelegate(string fieldName)
        {
            // The delegate returns a float, matching the output field's declared type.
            return outputValue ??= DotProduct;
        }

        // Return the dot product of a and b
        public float DotProduct()
        {
            // For example, (1,2,3) · (4,5,6) = 4 + 10 + 18 = 32; an unconnected input counts as
            // zero.
            return Vector3.Dot(GetInputValue("a", default(Vector3)), GetInputValue("b", default(Vector3)));
        }
    }
}
