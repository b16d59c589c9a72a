/*
 * Graph node that steps a point toward a target by no more than maxDistanceDelta per evaluation.
 * Main runs on every read of the output, so the step is taken from whatever current holds at that
 * moment. The result goes only into Value and is not written back into current.
 */
using System;
using UnityEngine;
using UnityEditor;
using XNode;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
    [CreateNodeMenu("Flow/Actions/Vector2/Vector2 MoveTowards (current, target, maxDistanceDelta)")]
    public class TelraFen_Vector2MoveTowardsNode : TelraFen_Node
    {
		[Input(ShowBackingValue.Unconnected, ConnectionType.Override, TypeConstraint.Strict)] 
public Vector2 current;

		[Input(ShowBackingValue.Unconnected, ConnectionType.Override, TypeConstraint.Strict)] 
public Vector2 target;

		[Input(ShowBackingValue.Unconnected, ConnectionType.Override, TypeConstraint.Strict)] 
public float maxDistanceDelta;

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
			if (GetInputPort("current").Connection != null) 
			{
				current = GetInputValue<Vector2>("current");
			}
			if (GetInputPort("target").Connection != null) 
			{
				target = GetInputValue<Vector2>("target");
			}
			if (GetInputPort("maxDistanceDelta").Connection != null) 
			{
				maxDistanceDelta = GetInputValue<float>("maxDistanceDelta");
			}
			// Example: current (0,0), target (3,4) and a delta of 2 give (1.2,1.6); with a delta
			// of 10 the target is within reach and (3,4) is returned.
			Value = Vector2.MoveTowards(current, target, maxDistanceDelta);
		}
	}
}
