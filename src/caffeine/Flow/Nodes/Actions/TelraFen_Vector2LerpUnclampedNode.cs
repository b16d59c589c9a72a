/*
 * Graph node that blends two vectors by t without limiting t, so values outside 0–1 extrapolate
 * past the endpoints. Main runs on every read of the output and pulls any linked inputs first.
 */
using System;
using UnityEngine;
using UnityEditor;
using XNode;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
    [CreateNodeMenu("Flow/Actions/Vector2/Vector2 LerpUnclamped (a, b, t)")]
    public class TelraFen_Vector2LerpUnclampedNode : TelraFen_Node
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
			if (GetInputPort("t").Connection != null) 
			{
				t = GetInputValue<float>("t");
			}
			// Example: with a=(0,0) and b=(10,20), t=1.5 gives (15,30) and t=-0.5 gives (-5,-10).
			Value = Vector2.LerpUnclamped(a, b, t);
		}
	}
}
