/*
 * Graph node that blends linearly between two Vector4 inputs by t without limiting t, so it can
 * extrapolate. Each pull of the output runs Main, which refreshes connected inputs and recomputes
 * Value.
 */
using XNode;
using UnityEngine;

namespace Caffeine.Flow.Nodes.Actions
{
    [CreateNodeMenu("Flow/Actions/Vector4/Vector4 LerpUnclamped (a, b, t)")]
    public class TelraFen_Vector4LerpUnclampedNode : TelraFen_Node
    {
        [Input(ShowBackingValue.Unconnected, ConnectionType.Override, TypeConstraint.Strict)] public Vector4 a;
        [Input(ShowBackingValue.Unconnected, ConnectionType.Override, TypeConstraint.Strict)] public Vector4 b;
        [Input(ShowBackingValue.Unconnected, ConnectionType.Override, TypeConstraint.Strict)] public float t;
        [Output] public Vector4 Value;

        public override System.Delegate GetDelegate(string fieldName)
        {
            if (OutputValue == null)
                OutputValue = GetValue;

            return OutputValue;
        }

        /// <summary>
        /// The delegate is created on the first GetDelegate call and reused after that.
        /// </summary>
        public System.Func<Vector4> OutputValue;

        public Vector4 GetValue()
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

			if(GetInputPort("b").Connection != null)
			{
				b = GetInputValue<Vector4>("b");
			}

			if(GetInputPort("t").Connection != null)
			{
				t = GetInputValue<float>("t");
			}

            // This computes a + (b - a) * t for any t. With a at zero and b=(10,0,0,0), t=1.5
            // gives (15,0,0,0) and t=-0.5 gives (-5,0,0,0).
            Value = Vector4.LerpUnclamped(a, b, t);
        }
    }
}
