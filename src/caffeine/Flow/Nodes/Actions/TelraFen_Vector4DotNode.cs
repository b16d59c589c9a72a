/*
 * Graph node that outputs the dot product of two Vector4 inputs. Each pull runs Main, which
 * replaces a field with its upstream value only when that port has a connection; otherwise the
 * value entered on the node is used.
 */
using XNode;
using UnityEngine;

namespace Caffeine.Flow.Nodes.Actions
{
    [CreateNodeMenu("Flow/Actions/Vector4/Vector4 Dot (a, b)")]
    public class TelraFen_Vector4DotNode : TelraFen_Node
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

            // This is the sum of component products: (1,2,3,4)·(2,0,1,1) = 2+0+3+4 = 9.
            Value = Vector4.Dot(a, b);
        }
    }
}
