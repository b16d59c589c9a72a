/*
 * Graph node that outputs the component-wise maximum of two vectors, recomputed from linked or
 * typed inputs whenever the output delegate runs.
 */
using System;
using UnityEngine;
using UnityEditor;
using XNode;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
    [CreateNodeMenu("Flow/Actions/Vector2/Vector2 Max (lhs, rhs)")]
    public class TelraFen_Vector2MaxNode : TelraFen_Node
    {
		[Input(ShowBackingValue.Unconnected, ConnectionType.Override, TypeConstraint.Strict)] 
public Vector2 lhs;

		[Input(ShowBackingValue.Unconnected, ConnectionType.Override, TypeConstraint.Strict)] 
public Vector2 rhs;

		[Output] public Vector2 Value;

		public override Delegate GetDelegate(string fieldName)
        {
			OutputValue ??= GetValue;
			return OutputValue;
		}

		public Func<Vector2> OutputValue = null;

		public Vector2 GetValue()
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
			// Each axis is chosen separately: (1,5) and (3,2) give (3,5), which need not equal
			// either input.
			Value = Vector2.Max(lhs, rhs);
		}
	}
}
