/*
 * Graph node that interpolates spherically between two Vector3 inputs without clamping t. A pulled
 * output calls GetValue, which runs Main to copy each connected input into its field and recompute
 * Value. Unconnected inputs keep the values typed into the node.
 */
using XNode;
using UnityEngine;

namespace Caffeine.Flow.Nodes.Actions
{
    [CreateNodeMenu("Flow/Actions/Vector3/Vector3 SlerpUnclamped (a, b, t)")]
    public class TelraFen_Vector3SlerpUnclampedNode : TelraFen_Node
    {
        [Input(ShowBackingValue.Unconnected, ConnectionType.Override, TypeConstraint.Strict)] public Vector3 a;
        [Input(ShowBackingValue.Unconnected, ConnectionType.Override, TypeConstraint.Strict)] public Vector3 b;
        [Input(ShowBackingValue.Unconnected, ConnectionType.Override, TypeConstraint.Strict)] public float t;
        [Output] public Vector3 Value;

        /// <summary>
        /// fieldName is not consulted, so the one cached delegate serves the single output.
        /// </summary>
        public override System.Delegate GetDelegate(string fieldName)
        {
            if (OutputValue == null)
                OutputValue = GetValue;

            return OutputValue;
        }

        public System.Func<Vector3> OutputValue;

        public Vector3 GetValue()
        {
            Main();
            return Value;
        }

        public void Main()
        {
			if(GetInputPort("a").Connection != null)
			{
				a = GetInputValue<Vector3>("a");
			}

			if(GetInputPort("b").Connection != null)
			{
				b = GetInputValue<Vector3>("b");
			}

			if(GetInputPort("t").Connection != null)
			{
				t = GetInputValue<float>("t");
			}

            // A t outside 0..1 extrapolates along the arc: a=(1,0,0), b=(0,1,0), t=2 gives about
            // (-1,0,0).
            Value = Vector3.SlerpUnclamped(a, b, t);
        }
    }
}
