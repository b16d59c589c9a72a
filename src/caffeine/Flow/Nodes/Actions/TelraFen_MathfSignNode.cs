/*
 * Graph node that outputs the sign of a float: 1 for a zero or positive input and -1 for a
 * negative one. The delegate from GetDelegate runs GetValue, which runs Main to refresh f from a
 * link first.
 */
using System;
using XNode;
using XNodeEditor;
using UnityEngine;

namespace Caffeine.Flow.Nodes.Actions {
	
	[CreateNodeMenu("Flow/Actions/Mathf/Mathf Sign (f)")]
	public class TelraFen_MathfSignNode : TelraFen_Node {
		
		
		/// <summary>
		/// Named arguments are applied after the constructor runs. Strict typing, Override linking
		/// and an always visible backing field therefore replace the positional choices.
		/// </summary>
		[Input(ShowBackingValue.Unconnected, ConnectionType.Multiple, TypeConstraint.Inherited, true, typeConstraint = TypeConstraint.Strict, backingValue = ShowBackingValue.Always, connectionType = ConnectionType.Override)] 
		public float f;

		[Output(ShowBackingValue.Unconnected, ConnectionType.Multiple, TypeConstraint.Inherited, false, typeConstraint = TypeConstraint.Strict)] 
		public float Value;
		
		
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
			
			Value = Mathf.Sign(f);
		}
		
	}
	
}
