/*
 * Graph node that outputs the sine of its float input f, in radians as Mathf.Sin expects. Other
 * nodes read the result through the delegate from GetDelegate, and each read reruns Main. When f
 * is connected, the linked value replaces the typed one, so the output always uses the current
 * input.
 */
using System;
using XNode;
using XNodeEditor;
using UnityEngine;

namespace Caffeine.Flow.Nodes.Actions {
	
	[CreateNodeMenu("Flow/Actions/Mathf/Mathf Sin (f)")]
	public class TelraFen_MathfSinNode : TelraFen_Node {
		
		
		[Input(ShowBackingValue.Unconnected, ConnectionType.Multiple, TypeConstraint.None, false, typeConstraint = TypeConstraint.Strict, backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override)] 
		public float f;

		[Output] public float Value;
		
		
		public override System.Delegate GetDelegate (string fieldName) {
			if (OutputValue == null) OutputValue = GetValue;
			return OutputValue;
		}
			
		public System.Func<float> OutputValue;
		
		public float GetValue() {
			Main();
			return Value;
		}
		
		public void Main() {
			NodePort PortConnectionf = GetInputPort("f").Connection;
			if (PortConnectionf != null) {
				f = GetInputValue<float>("f", 0);
			}
			
			Value = Mathf.Sin(f);
		}
		
	}
	
}
