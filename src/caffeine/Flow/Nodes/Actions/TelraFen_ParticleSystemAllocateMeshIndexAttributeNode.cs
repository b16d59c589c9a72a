/*
 * Updatable graph node that calls AllocateMeshIndexAttribute on a ParticleSystem each time Main
 * runs. The system reference is pulled from its port when linked, and the call is skipped while
 * none is available.
 */
using XNode;
using XNodeEditor;
using UnityEngine;

namespace Caffeine.Flow.Nodes.Actions {
	[CreateNodeMenu("Flow/Actions/ParticleSystem/ParticleSystem AllocateMeshIndexAttribute ()")]
	public class TelraFen_ParticleSystemAllocateMeshIndexAttributeNode : TelraFen_UpdatableNode {
		
		
		/// <summary>
		/// The @ prefix only marks a verbatim identifier. The field is named particlesystem, which
		/// matches the strings used to look up its port and property.
		/// </summary>
		[Input(ShowBackingValue.Unconnected, ConnectionType.Multiple, TypeConstraint.None, false, typeConstraint = TypeConstraint.Strict, backingValue = ShowBackingValue.Never, connectionType = ConnectionType.Override)] 
		public ParticleSystem @particlesystem;
		
		public override void Main() {
			NodePort PortConnectionparticlesystem = GetInputPort("particlesystem").Connection;
			if (PortConnectionparticlesystem != null) {
				particlesystem = GetInputValue<ParticleSystem>("particlesystem", null);
			}
			
			if (particlesystem != null)
			{
				particlesystem.AllocateMeshIndexAttribute();
			}
		}
		
	}
	
}
