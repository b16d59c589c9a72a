/*
 * Updatable graph node that clears the particles of a ParticleSystem each time Main runs, with
 * withChildren deciding whether child systems are cleared too. Both inputs are refreshed from
 * their connections before the call, so Clear uses the values from this run.
 */
using XNode;
using XNodeEditor;
using UnityEngine;

namespace Caffeine.Flow.Nodes.Actions {
	[CreateNodeMenu("Flow/Actions/ParticleSystem/ParticleSystem Clear (withChildren)")]
	public class TelraFen_ParticleSystemClearNode : TelraFen_UpdatableNode {
		
		
		/// <summary>
		/// backingValue Never gives the system no inline field, so it must come through a
		/// connection. After the link is removed, the last pulled reference stays in the field and
		/// is still cleared.
		/// </summary>
		[Input(ShowBackingValue.Unconnected, ConnectionType.Multiple, TypeConstraint.None, false, typeConstraint = TypeConstraint.Strict, backingValue = ShowBackingValue.Never, connectionType = ConnectionType.Override)] 
		public ParticleSystem particlesystem;
		
		[Input(ShowBackingValue.Unconnected, ConnectionType.Multiple, TypeConstraint.None, false, typeConstraint = TypeConstraint.Strict, backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override)] 
		public bool withChildren;
		
		public override void Main() {
			NodePort PortConnectionwithChildren = GetInputPort("withChildren").Connection;
			// A linked flag overwrites the typed one, and the overwritten value stays after the
			// link is removed.
			if (PortConnectionwithChildren != null) {
				withChildren = GetInputValue<bool>("withChildren", false);
			}
			
			NodePort PortConnectionparticlesystem = GetInputPort("particlesystem").Connection;
			if (PortConnectionparticlesystem != null) {
				particlesystem = GetInputValue<ParticleSystem>("particlesystem", null);
			}
			
			// A destroyed system also compares equal to null under Unity's operator, so it is
			// skipped.
			if (particlesystem != null)
			{
				particlesystem.Clear(withChildren);
			}
		}
		
	}
	
}
