/*
 * Updatable graph node that pauses a ParticleSystem each time Main runs, with withChildren
 * deciding whether child systems pause too. The flag and the system are refreshed from their
 * connections first, so Pause uses the values from this run.
 */
using XNode;
using XNodeEditor;
using UnityEngine;

namespace Caffeine.Flow.Nodes.Actions {
	[CreateNodeMenu("Flow/Actions/ParticleSystem/ParticleSystem Pause (withChildren)")]
	public class TelraFen_ParticleSystemPauseNode : TelraFen_UpdatableNode {
		
		
		/// <summary>
		/// The @ prefix only marks a verbatim identifier, and the name matches the port strings.
		/// backingValue Never leaves no inline field, so the system has to arrive through a link.
		/// </summary>
		[Input(ShowBackingValue.Unconnected, ConnectionType.Multiple, TypeConstraint.None, false, typeConstraint = TypeConstraint.Strict, backingValue = ShowBackingValue.Never, connectionType = ConnectionType.Override)] 
		public ParticleSystem @particlesystem;
		
		[Input(ShowBackingValue.Unconnected, ConnectionType.Multiple, TypeConstraint.None, false, typeConstraint = TypeConstraint.Strict, backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override)] 
		public bool @withChildren;
		
		public override void Main() {
			NodePort PortConnectionwithChildren = GetInputPort("withChildren").Connection;
			if (PortConnectionwithChildren != null) {
				withChildren = GetInputValue<bool>("withChildren", false);
			}
			
			NodePort PortConnectionparticlesystem = GetInputPort("particlesystem").Connection;
			if (PortConnectionparticlesystem != null) {
				particlesystem = GetInputValue<ParticleSystem>("particlesystem", null);
			}
			
			// A destroyed system also compares equal to null under Unity's operator and is
			// skipped.
			if (particlesystem != null)
			{
				particlesystem.Pause(withChildren);
			}
		}
		
	}
	
}
