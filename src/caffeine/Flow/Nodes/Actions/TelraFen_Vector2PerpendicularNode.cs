/*
 * Graph node that outputs its input direction turned a quarter turn counterclockwise, keeping the
 * same length.
 */
using System;
using UnityEngine;
using UnityEditor;
using XNode;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
    [CreateNodeMenu("Flow/Actions/Vector2/Vector2 Perpendicular (inDirection)")]
    public class TelraFen_Vector2PerpendicularNode : TelraFen_Node
    {
		[Input(ShowBackingValue.Unconnected, ConnectionType.Override, TypeConstraint.Strict)] 
public Vector2 inDirection;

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
			// With no link, the result depends only on the vector typed into the node.
			if (GetInputPort("inDirection").Connection != null) 
			{
				inDirection = GetInputValue<Vector2>("inDirection");
			}
			// Example: (1,0) gives (0,1) and (3,4) gives (-4,3); in general (x,y) becomes (-y,x).
			Value = Vector2.Perpendicular(inDirection);
		}
	}
}
