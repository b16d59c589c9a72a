/*
 * Flow-graph math node that outputs the angle between two Vector3 inputs, with GetDelegate caching
 * Angle as the delegate for every field name.
 */
using UnityEngine;
using XNode;

namespace Caffeine.Flow.Nodes.Logic.Math
{
    [CreateNodeMenu("Flow/Math/Vector Angle")]
    public class TelraFen_VectorAngleNode : TelraFen_Node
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
            return outputValue ??= Angle;
        }

        // Return the angle between a and b
        public float Angle()
        {
            // Vector3.Angle returns degrees from 0 to 180, e.g. (1,0,0) and (0,1,0) give 90; an
            // unconnected input counts as the zero vector, which gives 0.
            return Vector3.Angle(GetInputValue("a", default(Vector3)), GetInputValue("b", default(Vector3)));
        }
    }
}
