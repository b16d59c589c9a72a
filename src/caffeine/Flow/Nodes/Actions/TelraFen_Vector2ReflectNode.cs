/*
 * Graph node that mirrors inDirection off a surface with normal inNormal. Main pulls linked inputs
 * first, then subtracts twice the direction's projection onto the normal.
 */
using System;
using UnityEngine;
using UnityEditor;
using XNode;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
    [CreateNodeMenu("Flow/Actions/Vector2/Vector2 Reflect (inDirection, inNormal)")]
    public class TelraFen_Vector2ReflectNode : TelraFen_Node
    {
		[Input(ShowBackingValue.Unconnected, ConnectionType.Override, TypeConstraint.Strict)] 
public Vector2 inDirection;

		[Input(ShowBackingValue.Unconnected, ConnectionType.Override, TypeConstraint.Strict)] 
public Vector2 inNormal;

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
			if (GetInputPort("inDirection").Connection != null) 
			{
				inDirection = GetInputValue<Vector2>("inDirection");
			}
			if (GetInputPort("inNormal").Connection != null) 
			{
				inNormal = GetInputValue<Vector2>("inNormal");
			}
			// Example: inDirection (1,-1) and inNormal (0,1) have a dot product of -1, so (1,-1) -
			// 2·(-1)·(0,1) = (1,1). With a normal that is not unit length, the result is not a
			// pure mirror.
			Value = Vector2.Reflect(inDirection, inNormal);
		}
	}
}
