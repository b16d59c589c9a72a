using System;
using UnityEngine;
using UnityEditor;
using XNode;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
    [CreateNodeMenu("Flow/Actions/Vector2/Vector2 Scale (a, b)")]
    public class TelraFen_Vector2ScaleNode : TelraFen_Node
    {
		[Input(ShowBackingValue.Unconnected, ConnectionType.Override, TypeConstraint.Strict)] 
public Vector2 a;

		[Input(ShowBackingValue.Unconnected, ConnectionType.Override, TypeConstraint.Strict)] 
public Vector2 b;

		public Vector2 Value;

		public override Delegate GetDelegate(string fieldName)
        {
			// Built on the first request and reused after that.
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
			// Connected ports replace the typed values before multiplying.
			if (GetInputPort("a").Connection != null) 
			{
				a = GetInputValue<Vector2>("a");
			}
			if (GetInputPort("b").Connection != null) 
			{
				b = GetInputValue<Vector2>("b");
			}
			// Scale multiplies per component, e.g. (2,3) and (4,5) give (8,15); it is not a dot
			// product.
			Value = Vector2.Scale(a, b);
		}
	}
}
