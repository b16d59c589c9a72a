/*
 * Updatable graph node that calls AllocateCustomDataAttribute on a ParticleSystem for the chosen
 * custom data stream each time Main runs. The system comes from its input port, and the call is
 * skipped while no system is available.
 */
using XNode;
using XNodeEditor;
using UnityEngine;

namespace Caffeine.Flow.Nodes.Actions {
	[CreateNodeMenu("Flow/Actions/ParticleSystem/ParticleSystem AllocateCustomDataAttribute (stream)")]
	public class TelraFen_ParticleSystemAllocateCustomDataAttributeNode : TelraFen_UpdatableNode {
		
		
		[Input(ShowBackingValue.Unconnected, ConnectionType.Multiple, TypeConstraint.None, false, typeConstraint = TypeConstraint.Strict, backingValue = ShowBackingValue.Never, connectionType = ConnectionType.Override)] 
		public ParticleSystem @particlesystem;
		
		/// <summary>
		/// stream has no Input attribute and so no port. It is set only in the node body, and every
		/// run uses the stream chosen there.
		/// </summary>
		[NodeEnum]
		public ParticleSystemCustomData @stream;
		
		public override void Main() {
			NodePort PortConnectionparticlesystem = GetInputPort("particlesystem").Connection;
			if (PortConnectionparticlesystem != null) {
				particlesystem = GetInputValue<ParticleSystem>("particlesystem", null);
			}
			
			if (particlesystem != null)
			{
				particlesystem.AllocateCustomDataAttribute(stream);
			}
		}
		
	}
	
}
