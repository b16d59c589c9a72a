/*
 * Graph node that outputs the Euclidean distance between two Vector4 inputs. The cached delegate
 * from GetDelegate calls GetValue, which runs Main on every pull, so the result is recomputed each
 * time rather than reused.
 */
using XNode;
using UnityEngine;

namespace Caffeine.Flow.Nodes.Actions
{
    [CreateNodeMenu("Flow/Actions/Vector4/Vector4 Distance (a, b)")]
    public class TelraFen_Vector4DistanceNode : TelraFen_Node
    {
        [Input(ShowBackingValue.Unconnected, ConnectionType.Override, TypeConstraint.Strict)] public Vector4 a;
        [Input(ShowBackingValue.Unconnected, ConnectionType.Override, TypeConstraint.Strict)] public Vector4 b;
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

			if(GetInputPort("b").Connection != null)
			{
				b = GetInputValue<Vector4>("b");
			}

            // This is the length of a minus b over all four components: from (0,0,0,0) to
            // (1,2,2,4) gives 5.
            Value = Vector4.Distance(a, b);
        }
    }
}
