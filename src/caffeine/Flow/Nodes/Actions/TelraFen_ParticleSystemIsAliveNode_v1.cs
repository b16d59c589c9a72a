/*
 * Updatable graph node that reports through Value whether a ParticleSystem is alive. Main runs
 * either when the node updates or when a reader calls GetValue through the cached delegate. Value
 * falls back to false when no system is available.
 */
using System;
using XNode;
using XNodeEditor;
using UnityEngine;

namespace Caffeine.Flow.Nodes.Actions {
	
	[CreateNodeMenu("Flow/Actions/ParticleSystem/ParticleSystem IsAlive ()")]
	public class TelraFen_ParticleSystemIsAliveNode_v1 : TelraFen_UpdatableNode {
		
		
		[Input(ShowBackingValue.Unconnected, ConnectionType.Multiple, TypeConstraint.None, false, typeConstraint = TypeConstraint.Strict, backingValue = ShowBackingValue.Never, connectionType = ConnectionType.Override)] 
		public ParticleSystem particlesystem;

		[Output] public bool Value;
		
		
		/// <summary>
		/// The same cached delegate serves every fieldName. It is created once and then reused.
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
			NodePort PortConnectionparticlesystem = GetInputPort("particlesystem").Connection;
			if (PortConnectionparticlesystem != null) {
				particlesystem = GetInputValue<ParticleSystem>("particlesystem", null);
			}
			
			if (particlesystem != null) {
				// Unity's parameterless IsAlive also takes child systems into account.
				Value = particlesystem.IsAlive();
			}
			else {
				// Value is reset so that an earlier true does not remain after the system is gone.
				Value = false;
			}
			
		}
		
	}
	
}
