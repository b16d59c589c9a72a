/*
 * Updatable graph node that pauses a ParticleSystem each time Main runs. The system is pulled from
 * its port when linked, and the call is skipped while no system is available.
 */
using XNode;
using XNodeEditor;
using UnityEngine;

namespace Caffeine.Flow.Nodes.Actions {
	[CreateNodeMenu("Flow/Actions/ParticleSystem/ParticleSystem Pause ()")]
	public class TelraFen_ParticleSystemPauseNode_v1 : TelraFen_UpdatableNode {
		
		
		[Input(ShowBackingValue.Unconnected, ConnectionType.Multiple, TypeConstraint.None, false, typeConstraint = TypeConstraint.Strict, backingValue = ShowBackingValue.Never, connectionType = ConnectionType.Override)] 
		public ParticleSystem @particlesystem;
		
		public override void Main() {
			NodePort PortConnectionparticlesystem = GetInputPort("particlesystem").Connection;
			if (PortConnectionparticlesystem != null) {
				particlesystem = GetInputValue<ParticleSystem>("particlesystem", null);
			}
			
			if (particlesystem != null)
			{
				// Unity's parameterless Pause also pauses child systems.
				particlesystem.Pause();
			}
		}
		
	}
	
}
