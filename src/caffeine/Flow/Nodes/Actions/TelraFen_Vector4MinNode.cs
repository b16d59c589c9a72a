/*
 * Graph node that outputs the component-wise minimum of two Vector4 inputs. A pull calls GetValue,
 * which runs Main: connected ports overwrite lhs or rhs, unconnected ones keep their entered
 * values, then Value is set.
 */
using XNode;
using UnityEngine;

namespace Caffeine.Flow.Nodes.Actions
{
    [CreateNodeMenu("Flow/Actions/Vector4/Vector4 Min (lhs, rhs)")]
    public class TelraFen_Vector4MinNode : TelraFen_Node
    {
        [Input(ShowBackingValue.Unconnected, ConnectionType.Override, TypeConstraint.Strict)] public Vector4 lhs;
        [Input(ShowBackingValue.Unconnected, ConnectionType.Override, TypeConstraint.Strict)] public Vector4 rhs;
        [Output] public Vector4 Value;

        public override System.Delegate GetDelegate(string fieldName)
        {
            if (OutputValue == null)
                OutputValue = GetValue;

            return OutputValue;
        }

        public System.Func<Vector4> OutputValue;

        public Vector4 GetValue()
        {
            Main();
            return Value;
        }

        public void Main()
        {
			if(GetInputPort("lhs").Connection != null)
			{
				lhs = GetInputValue<Vector4>("lhs");
			}

			if(GetInputPort("rhs").Connection != null)
			{
				rhs = GetInputValue<Vector4>("rhs");
			}

            // Components are compared independently: (1,5,0,-2) and (3,2,0,-1) give (1,2,0,-2).
            Value = Vector4.Min(lhs, rhs);
        }
    }
}
