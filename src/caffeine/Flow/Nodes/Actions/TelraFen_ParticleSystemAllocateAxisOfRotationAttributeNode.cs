/*
 * Updatable graph node that calls AllocateAxisOfRotationAttribute on a ParticleSystem each time
 * Main runs. The system reference is pulled from its input port when that port is linked. Nothing
 * happens while no system is available.
 */
using XNode;
using XNodeEditor;
using UnityEngine;

namespace Caffeine.Flow.Nodes.Actions {
	[CreateNodeMenu("Flow/Actions/ParticleSystem/ParticleSystem AllocateAxisOfRotationAttribute ()")]
	public class TelraFen_ParticleSystemAllocateAxisOfRotationAttributeNode : TelraFen_UpdatableNode {
		
		
		/// <summary>
		/// backingValue Never gives the system no inline field, so it has to arrive through a
		/// connection. A pulled reference stays in the field after the link is removed.
		/// </summary>
		[Input(ShowBackingValue.Unconnected, ConnectionType.Multiple, TypeConstraint.None, false, typeConstraint = TypeConstraint.Strict, backingValue = ShowBackingValue.Never, connectionType = ConnectionType.Override)] 
		public ParticleSystem @particlesystem;
		
		public override void Main() {
			NodePort PortConnectionparticlesystem = GetInputPort("particlesystem").Connection;
			if (PortConnectionparticlesystem != null) {
				particlesystem = GetInputValue<ParticleSystem>("particlesystem", null);
			}
			
			// Unity's overloaded null check also treats a destroyed system as null, so such a
			// system is skipped.
			if (particlesystem != null)
			{
				particlesystem.AllocateAxisOfRotationAttribute();
			}
		}
		
	}
	
}
