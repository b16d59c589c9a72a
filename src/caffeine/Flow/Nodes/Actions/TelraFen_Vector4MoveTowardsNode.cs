/*
 * Graph node that steps a Vector4 from current toward target by at most maxDistanceDelta. Every
 * pull runs Main, which re-reads connected inputs into their fields and recomputes Value. Value is
 * never fed back into current, so repeated pulls do not advance unless the inputs change.
 */
using XNode;
using UnityEngine;

namespace Caffeine.Flow.Nodes.Actions
{
    [CreateNodeMenu("Flow/Actions/Vector4/Vector4 MoveTowards (current, target, maxDistanceDelta)")]
    public class TelraFen_Vector4MoveTowardsNode : TelraFen_Node
    {
        [Input(ShowBackingValue.Unconnected, ConnectionType.Override, TypeConstraint.Strict)] public Vector4 current;
        [Input(ShowBackingValue.Unconnected, ConnectionType.Override, TypeConstraint.Strict)] public Vector4 target;
        [Input(ShowBackingValue.Unconnected, ConnectionType.Override, TypeConstraint.Strict)] public float maxDistanceDelta;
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
			if(GetInputPort("current").Connection != null)
			{
				current = GetInputValue<Vector4>("current");
			}

			if(GetInputPort("target").Connection != null)
			{
				target = GetInputValue<Vector4>("target");
			}

			if(GetInputPort("maxDistanceDelta").Connection != null)
			{
				maxDistanceDelta = GetInputValue<float>("maxDistanceDelta");
			}

            // With current at (0,0,0,0) and target (10,0,0,0), a delta of 3 gives (3,0,0,0). A
            // delta of 20 stops exactly at the target instead of passing it.
            Value = Vector4.MoveTowards(current, target, maxDistanceDelta);
        }
    }
}
