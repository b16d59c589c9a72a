/*
 * Graph node that eases between from and to by t using Mathf.SmoothStep. Each of the three inputs
 * is refreshed from its connection when one exists; otherwise the value typed into the node is
 * used. Value is recomputed on every read through the cached delegate from GetDelegate, so the
 * output is never older than the inputs at the moment of reading.
 */
using System;
using XNode;
using XNodeEditor;
using UnityEngine;

namespace Caffeine.Flow.Nodes.Actions {
	
	[CreateNodeMenu("Flow/Actions/Mathf/Mathf SmoothStep (from, to, t)")]
	public class TelraFen_MathfSmoothStepNode : TelraFen_Node {
		
		
		/// <summary>
		/// Named settings are applied after the constructor runs, so Strict and Override replace
		/// the positional None and Multiple. A new link to this port therefore replaces the old
		/// one.
		/// </summary>
		[Input(ShowBackingValue.Unconnected, ConnectionType.Multiple, TypeConstraint.None, false, typeConstraint = TypeConstraint.Strict, backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override)] 
		public float from;
		
		[Input(ShowBackingValue.Unconnected, ConnectionType.Multiple, TypeConstraint.None, false, typeConstraint = TypeConstraint.Strict, backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override)] 
		public float to;
		
		[Input(ShowBackingValue.Unconnected, ConnectionType.Multiple, TypeConstraint.None, false, typeConstraint = TypeConstraint.Strict, backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override)] 
		public float t;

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
			NodePort PortConnectionfrom = GetInputPort("from").Connection;
			if (PortConnectionfrom != null) {
				from = GetInputValue<float>("from", 0);
			}
			
			NodePort PortConnectionto = GetInputPort("to").Connection;
			if (PortConnectionto != null) {
				to = GetInputValue<float>("to", 0);
			}
			
			NodePort PortConnectiont = GetInputPort("t").Connection;
			if (PortConnectiont != null) {
				t = GetInputValue<float>("t", 0);
			}
			
			// Unity clamps t to the range 0 to 1 before easing. For example, from 0, to 10 and t
			// 0.25 give an eased weight of 0.15625 and a result of 1.5625, while t 0.5 gives 5.
			Value = Mathf.SmoothStep(from, to, t);
		}
		
	}
	
}
