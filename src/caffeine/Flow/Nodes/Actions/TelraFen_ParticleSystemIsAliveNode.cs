/*
 * Updatable graph node that reports through Value whether a ParticleSystem is still alive, with
 * withChildren choosing whether child systems count. Value can be refreshed by Main when the node
 * updates, or on demand: another node reading the output calls GetValue, which reruns Main. Both
 * inputs are refreshed before IsAlive is called.
 */
using System;
using XNode;
using XNodeEditor;
using UnityEngine;

namespace Caffeine.Flow.Nodes.Actions {
	
	[CreateNodeMenu("Flow/Actions/ParticleSystem/ParticleSystem IsAlive (withChildren)")]
	public class TelraFen_ParticleSystemIsAliveNode : TelraFen_UpdatableNode {
		
		
		/// <summary>
		/// backingValue Never leaves no inline field, so the system has to arrive through a link.
		/// After the link is removed, the last pulled reference stays in the field.
		/// </summary>
		[Input(ShowBackingValue.Unconnected, ConnectionType.Multiple, TypeConstraint.None, false, typeConstraint = TypeConstraint.Strict, backingValue = ShowBackingValue.Never, connectionType = ConnectionType.Override)] 
		public ParticleSystem particlesystem;
		
		[Input(ShowBackingValue.Unconnected, ConnectionType.Multiple, TypeConstraint.None, false, typeConstraint = TypeConstraint.Strict, backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override)] 
		public bool withChildren;

		[Output] public bool Value;
		
		
		/// <summary>
		/// Returns one cached Func&lt;bool&gt;, built on the first request, whatever fieldName is
		/// asked for.
		/// </summary>
		public override System.Delegate GetDelegate (string fieldName) {
			if (OutputValue == null) OutputValue = GetValue;
			return OutputValue;
		}
			
		public System.Func<bool> OutputValue;
		
		public bool GetValue() {
			Main();
			return Value;
		}
		
		public override void Main() {
			NodePort PortConnectionwithChildren = GetInputPort("withChildren").Connection;
			if (PortConnectionwithChildren != null) {
				withChildren = GetInputValue<bool>("withChildren", false);
			}
			
			NodePort PortConnectionparticlesystem = GetInputPort("particlesystem").Connection;
			if (PortConnectionparticlesystem != null) {
				particlesystem = GetInputValue<ParticleSystem>("particlesystem", null);
			}
			
			// A destroyed system compares equal to null under Unity's operator and takes the false
			// branch.
			if (particlesystem != null) {
				Value = particlesystem.IsAlive(withChildren);
			}
			else {
				// Value is reset here so that an earlier true does not remain once the system is
				// gone.
				Value = false;
			}
			
		}
		
	}
	
}
