/*
 * Graph node that blends between two vectors by t, with t held to the 0–1 range. Invoking the
 * output runs Main, which refreshes linked inputs into a, b and t and then interpolates.
 */
using System;
using UnityEngine;
using UnityEditor;
using XNode;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
    [CreateNodeMenu("Flow/Actions/Vector2/Vector2 Lerp (a, b, t)")]
    public class TelraFen_Vector2LerpNode : TelraFen_Node
    {
		[Input(ShowBackingValue.Unconnected, ConnectionType.Override, TypeConstraint.Strict)] 
public Vector2 a;

		[Input(ShowBackingValue.Unconnected, ConnectionType.Override, TypeConstraint.Strict)] 
public Vector2 b;

		[Input(ShowBackingValue.Unconnected, ConnectionType.Override, TypeConstraint.Strict)] 
public float t;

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
			if (GetInputPort("a").Connection != null) 
			{
				a = GetInputValue<Vector2>("a");
			}
			if (GetInputPort("b").Connection != null) 
			{
				b = GetInputValue<Vector2>("b");
			}
			// Each input is checked on its own, so any mix of linked and typed values works.
			if (GetInputPort("t").Connection != null) 
			{
				t = GetInputValue<float>("t");
			}
			// Example: a=(0,0), b=(10,20) and t=0.25 give (2.5,5); t=1.5 is treated as 1 and gives
			// (10,20).
			Value = Vector2.Lerp(a, b, t);
		}
	}
}
