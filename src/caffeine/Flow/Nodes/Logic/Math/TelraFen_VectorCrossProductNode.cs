/*
 * Flow-graph math node that outputs the cross product of two Vector3 inputs; GetDelegate caches
 * CrossProduct as the delegate for every field name.
 */
using UnityEngine;
using XNode;

namespace Caffeine.Flow.Nodes.Logic.Math
{
    [CreateNodeMenu("Flow/Math/Cross Product")]
    public class TelraFen_VectorCrossProductNode : TelraFen_Node
    {
        [Input(ShowBackingValue.Never, ConnectionType.Override)]
        public Vector3 a;
    
        [Input(ShowBackingValue.Never, ConnectionType.Override)]
        public Vector3 b;
    
        [Output(ShowBackingValue.Never, ConnectionType.Multiple)]
        public Vector3 value;

        private System.Func<Vector3> outputValue;

        public override System.Delegate GetDelegate(string fieldName)
        {
            return outputValue ??= CrossProduct;
        }

        // Return the cross product of a and b
        public Vector3 CrossProduct()
        {
            // Order matters, since b × a is the negation of a × b: (1,0,0) × (0,1,0) gives
            // (0,0,1), and a missing input gives the zero vector.
            return Vector3.Cross(GetInputValue("a", default(Vector3)), GetInputValue("b", default(Vector3)));
        }
    }
}
