/*
 * Graph node that yields the input vector cut down to at most maxLength. Asking for its output
 * runs Main, which copies each linked input into its field and then clamps. Fields with no link
 * keep the value typed into the node.
 */
using System;
using UnityEngine;
using UnityEditor;
using XNode;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
    [CreateNodeMenu("Flow/Actions/Vector2/Vector2 ClampMagnitude (vector, maxLength)")]
    public class TelraFen_Vector2ClampMagnitudeNode : TelraFen_Node
    {
		[Input(ShowBackingValue.Unconnected, ConnectionType.Override, TypeConstraint.Strict)] 
public Vector2 vector;

		[Input(ShowBackingValue.Unconnected, ConnectionType.Override, TypeConstraint.Strict)] 
public float maxLength;

		[Output] public Vector2 Value;

		public override Delegate GetDelegate(string fieldName)
        {
			// The delegate is built once and reused after that; fieldName is not consulted because
			// Value is the only output.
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
			// A linked value overwrites the field, so after the link is removed the field still
			// shows the last pulled value until it is edited.
			if (GetInputPort("vector").Connection != null) 
			{
				vector = GetInputValue<Vector2>("vector");
			}
			if (GetInputPort("maxLength").Connection != null) 
			{
				maxLength = GetInputValue<float>("maxLength");
			}
			// Example: (3,4) has length 5, so with maxLength 2 it scales to (1.2,1.6); a vector
			// already within the limit comes back unchanged.
			Value = Vector2.ClampMagnitude(vector, maxLength);
		}
	}
}
