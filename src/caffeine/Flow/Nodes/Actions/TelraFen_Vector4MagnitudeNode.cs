/*
 * Graph node that outputs the length of a Vector4. Pulling the output runs Main, which takes a
 * connected input over the field value, then stores the length in Value.
 */
using XNode;
using UnityEngine;

namespace Caffeine.Flow.Nodes.Actions
{
    [CreateNodeMenu("Flow/Actions/Vector4/Vector4 Magnitude (a)")]
    public class TelraFen_Vector4MagnitudeNode : TelraFen_Node
    {
        [Input(ShowBackingValue.Unconnected, ConnectionType.Override, TypeConstraint.Strict)] public Vector4 a;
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
			if(GetInputPort("a").Connection != null)
			{
				a = GetInputValue<Vector4>("a");
			}

            // This is the square root of the sum of squares: (1,2,2,4) gives 5.
            Value = Vector4.Magnitude(a);
        }
    }
}
