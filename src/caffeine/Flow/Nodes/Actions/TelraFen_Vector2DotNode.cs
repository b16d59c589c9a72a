/*
 * Graph node that outputs the dot product of two vectors, recomputed from linked or typed inputs
 * each time the output delegate is invoked.
 */
using System;
using UnityEngine;
using UnityEditor;
using XNode;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
    [CreateNodeMenu("Flow/Actions/Vector2/Vector2 Dot (lhs, rhs)")]
    public class TelraFen_Vector2DotNode : TelraFen_Node
    {
		[Input(ShowBackingValue.Unconnected, ConnectionType.Override, TypeConstraint.Strict)] 
public Vector2 lhs;

		[Input(ShowBackingValue.Unconnected, ConnectionType.Override, TypeConstraint.Strict)] 
public Vector2 rhs;

		[Output] public float Value;

		public override Delegate GetDelegate(string fieldName)
        {
			// Only the first call creates the delegate; later calls hand back the same instance.
			OutputValue ??= GetValue;
			return OutputValue;
		}

		public Func<float> OutputValue = null;

		public float GetValue()
        {
			Main();
			return Value;
		}

		public void Main()
        {
			if (GetInputPort("lhs").Connection != null) 
			{
				lhs = GetInputValue<Vector2>("lhs");
			}
			if (GetInputPort("rhs").Connection != null) 
			{
				rhs = GetInputValue<Vector2>("rhs");
			}
			// Example: (1,2)·(3,4) = 1·3 + 2·4 = 11.
			Value = Vector2.Dot(lhs, rhs);
		}
	}
}
