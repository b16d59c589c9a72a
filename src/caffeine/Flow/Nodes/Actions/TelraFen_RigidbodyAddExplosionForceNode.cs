/*
 * Applies an explosion force to a rigidbody each time Main runs, and produces no output. Main
 * first refreshes the four numeric and vector inputs from any connections, then the rigidbody. It
 * calls AddExplosionForce only when a rigidbody is present, and the force mode comes only from the
 * inline enum field.
 */
using UnityEngine;
using XNode;
using XNodeEditor;
using Caffeine.Flow;
using Caffeine.Flow.Nodes;
using Sirenix.OdinInspector;
using Sirenix.OdinInspector.Editor;
using Sirenix.Utilities.Editor;
using Sirenix.Utilities;

namespace Caffeine.Flow.Nodes.Actions
{
    [Node.CreateNodeMenu("Flow/Actions/Rigidbody/Rigidbody AddExplosionForce (explosionForce, explosionPosition, explosionRadius, upwardsModifier, mode)")]
    public class TelraFen_RigidbodyAddExplosionForceNode : TelraFen_UpdatableNode {
        /// <summary>
        /// No inline field: the body must come through a connection, and a pulled body stays in the
        /// field afterwards.
        /// </summary>
        [Node.Input(backingValue = Node.ShowBackingValue.Never, typeConstraint = Node.TypeConstraint.Strict, connectionType = Node.ConnectionType.Override)] public Rigidbody rigidbody;
        [Node.Input(backingValue = Node.ShowBackingValue.Unconnected, typeConstraint = Node.TypeConstraint.Strict, connectionType = Node.ConnectionType.Override)] public float explosionForce;
        [Node.Input(backingValue = Node.ShowBackingValue.Unconnected, typeConstraint = Node.TypeConstraint.Strict, connectionType = Node.ConnectionType.Override)] public Vector3 explosionPosition;
        [Node.Input(backingValue = Node.ShowBackingValue.Unconnected, typeConstraint = Node.TypeConstraint.Strict, connectionType = Node.ConnectionType.Override)] public float explosionRadius;
        [Node.Input(backingValue = Node.ShowBackingValue.Unconnected, typeConstraint = Node.TypeConstraint.Strict, connectionType = Node.ConnectionType.Override)] public float upwardsModifier;
        /// <summary>
        /// Has no port, so the mode can only be set on the node itself.
        /// </summary>
        [NodeEnum] public ForceMode mode;
        
		public override void Main() {
			// Unconnected inputs keep their inline values; connected ones are pulled and written
			// into the fields.
			var explosionForceValue = GetInputPort("explosionForce").Connection;
			if (explosionForceValue != null) {
                this.explosionForce = GetInputValue("explosionForce", 0f);
			}
			var explosionPositionValue = GetInputPort("explosionPosition").Connection;
			if (explosionPositionValue != null) {
                this.explosionPosition = GetInputValue("explosionPosition", default(Vector3));
			}
			var explosionRadiusValue = GetInputPort("explosionRadius").Connection;
			if (explosionRadiusValue != null) {
                this.explosionRadius = GetInputValue("explosionRadius", 0f);
			}
			var upwardsModifierValue = GetInputPort("upwardsModifier").Connection;
			if (upwardsModifierValue != null) {
                this.upwardsModifier = GetInputValue("upwardsModifier", 0f);
			}

			var rigidbodyValue = GetInputPort("rigidbody").Connection;
			if (rigidbodyValue != null) {
                this.rigidbody = GetInputValue<Rigidbody>("rigidbody", null);
			}
            // Without a body nothing happens. Force falls off linearly with distance inside
            // explosionRadius: with radius 10, a body 5 away gets half of explosionForce, and one
            // beyond 10 gets none.
            if (rigidbody != null) {
                rigidbody.AddExplosionForce(explosionForce, explosionPosition, explosionRadius, upwardsModifier, mode);
            }
        }
    }
}
