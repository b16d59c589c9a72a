/*
 * Updatable graph node that makes a ParticleSystem emit count particles at once each time Main
 * runs. The count and the system are both refreshed from their connections before the call.
 * Nothing is emitted while no system is available.
 */
using XNode;
using XNodeEditor;
using UnityEngine;

namespace Caffeine.Flow.Nodes.Actions {
	[CreateNodeMenu("Flow/Actions/ParticleSystem/ParticleSystem Emit (count)")]
	public class TelraFen_ParticleSystemEmitNode : TelraFen_UpdatableNode {
		
		
		[Input(ShowBackingValue.Unconnected, ConnectionType.Multiple, TypeConstraint.None, false, typeConstraint = TypeConstraint.Strict, backingValue = ShowBackingValue.Never, connectionType = ConnectionType.Override)] 
		public ParticleSystem particlesystem;
		
		[Input(ShowBackingValue.Unconnected, ConnectionType.Multiple, TypeConstraint.None, false, typeConstraint = TypeConstraint.Strict, backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override)] 
		public int count;
		
		public override void Main() {
			NodePort PortConnectioncount = GetInputPort("count").Connection;
			if (PortConnectioncount != null) {
				// A linked count overwrites the typed number and stays in the field after the link
				// is removed. The fallback of 0 matches the default value of an int.
				count = GetInputValue<int>("count", 0);
			}
			
			NodePort PortConnectionparticlesystem = GetInputPort("particlesystem").Connection;
			if (PortConnectionparticlesystem != null) {
				particlesystem = GetInputValue<ParticleSystem>("particlesystem", null);
			}
			
			// Unity's null operator also treats a destroyed system as null, so it emits nothing.
			if (particlesystem != null)
			{
				particlesystem.Emit(count);
			}
		}
		
	}
	
}
