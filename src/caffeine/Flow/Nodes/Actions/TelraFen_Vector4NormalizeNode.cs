/*
 * Graph node that outputs a Vector4 scaled to unit length. Each pull runs Main, which takes a
 * connected input over the typed field before computing Value.
 */
using XNode;
using UnityEngine;

namespace Caffeine.Flow.Nodes.Actions
{
    [CreateNodeMenu("Flow/Actions/Vector4/Vector4 Normalize (a)")]
    public class TelraFen_Vector4NormalizeNode : TelraFen_Node
    {
        [Input(ShowBackingValue.Unconnected, ConnectionType.Override, TypeConstraint.Strict)] public Vector4 a;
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
			if(GetInputPort("a").Connection != null)
			{
				a = GetInputValue<Vector4>("a");
			}

            // (0,3,0,4) gives (0,0.6,0,0.8). A vector too short to normalize gives the zero
            // vector.
            Value = Vector4.Normalize(a);
        }
    }
}
