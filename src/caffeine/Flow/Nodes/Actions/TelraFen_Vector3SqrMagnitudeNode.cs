/*
 * Graph node that outputs the squared length of a Vector3. Pulling the output runs Main, which
 * copies a connected input into the field before computing, so the field shows the last upstream
 * value.
 */
using XNode;
using UnityEngine;

namespace Caffeine.Flow.Nodes.Actions
{
    [CreateNodeMenu("Flow/Actions/Vector3/Vector3 SqrMagnitude (vector)")]
    public class TelraFen_Vector3SqrMagnitudeNode : TelraFen_Node
    {
        [Input(ShowBackingValue.Unconnected, ConnectionType.Override, TypeConstraint.Strict)] public Vector3 vector;
        [Output] public float Value;

        public override System.Delegate GetDelegate(string fieldName)
        {
            if (OutputValue == null)
                OutputValue = GetValue;

            return OutputValue;
        }

        public System.Func<float> OutputValue;

        public float GetValue()
        {
            Main();
            return Value;
        }

        public void Main()
        {
			if(GetInputPort("vector").Connection != null)
			{
				vector = GetInputValue<Vector3>("vector");
			}

            // This sums the squared components and takes no square root: (1,2,2) gives 9.
            Value = vector.sqrMagnitude;
        }
    }
}
