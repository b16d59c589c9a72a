/*
 * Graph node that outputs the square root of its float input f through Value. Each read via the
 * cached delegate reruns Main, which first takes f from its connection if there is one.
 */
using System;
using XNode;
using XNodeEditor;
using UnityEngine;

namespace Caffeine.Flow.Nodes.Actions {
	
	[CreateNodeMenu("Flow/Actions/Mathf/Mathf Sqrt (f)")]
	public class TelraFen_MathfSqrtNode : TelraFen_Node {
		
		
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
			
			// A negative f gives NaN rather than an error, and that NaN passes on to every node
			// that reads Value.
			Value = Mathf.Sqrt(f);
		}
		
	}
	
}
