/*
 * Graph node that outputs the straight-line distance between two points. Each read of the output
 * calls Main, which pulls linked inputs into a and b before computing.
 */
using System;
using UnityEngine;
using UnityEditor;
using XNode;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
    [CreateNodeMenu("Flow/Actions/Vector2/Vector2 Distance (a, b)")]
    public class TelraFen_Vector2DistanceNode : TelraFen_Node
    {
		[Input(ShowBackingValue.Unconnected, ConnectionType.Override, TypeConstraint.Strict)] 
public Vector2 a;

		[Input(ShowBackingValue.Unconnected, ConnectionType.Override, TypeConstraint.Strict)] 
public Vector2 b;

		[Output] public float Value;

		public override Delegate GetDelegate(string fieldName)
        {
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
			if (GetInputPort("a").Connection != null) 
			{
				a = GetInputValue<Vector2>("a");
			}
			if (GetInputPort("b").Connection != null) 
			{
				b = GetInputValue<Vector2>("b");
			}
			// Example: a=(0,0) and b=(3,4) give 5; the result is never negative.
			Value = Vector2.Distance(a, b);
		}
	}
}
