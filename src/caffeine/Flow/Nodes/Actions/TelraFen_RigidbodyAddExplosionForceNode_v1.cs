/*
 * Applies an explosion force to a rigidbody with an upwards modifier but no force mode, so
 * ForceMode.Force from the overload's default is used. Main refreshes the connected scalar and
 * vector inputs, then the rigidbody, and skips the call when no body is available. It produces no
 * output.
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
    [Node.CreateNodeMenu("Flow/Actions/Rigidbody/Rigidbody AddExplosionForce (explosionForce, explosionPosition, explosionRadius, upwardsModifier)")]
    public class TelraFen_RigidbodyAddExplosionForceNode_v1 : TelraFen_UpdatableNode {
        /// <summary>
        /// Has no inline field; the body arrives only through a connection and stays stored after a
        /// disconnect.
        /// </summary>
        [Node.Input(backingValue = Node.ShowBackingValue.Never, typeConstraint = Node.TypeConstraint.Strict, connectionType = Node.ConnectionType.Override)] public Rigidbody rigidbody;
        [Node.Input(backingValue = Node.ShowBackingValue.Unconnected, typeConstraint = Node.TypeConstraint.Strict, connectionType = Node.ConnectionType.Override)] public float explosionForce;
        [Node.Input(backingValue = Node.ShowBackingValue.Unconnected, typeConstraint = Node.TypeConstraint.Strict, connectionType = Node.ConnectionType.Override)] public Vector3 explosionPosition;
        [Node.Input(backingValue = Node.ShowBackingValue.Unconnected, typeConstraint = Node.TypeConstraint.Strict, connectionType = Node.ConnectionType.Override)] public float explosionRadius;
        [Node.Input(backingValue = Node.ShowBackingValue.Unconnected, typeConstraint = Node.TypeConstraint.Strict, connectionType = Node.ConnectionType.Override)] public float upwardsModifier;
        
		public override void Main() {
			// Each connected input is pulled and stored; unconnected inputs keep their inline
			// values.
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

			// The rigidbody is resolved last, after every force parameter is ready.
			var rigidbodyValue = GetInputPort("rigidbody").Connection;
			if (rigidbodyValue != null) {
                this.rigidbody = GetInputValue<Rigidbody>("rigidbody", null);
			}
            // With no body the node does nothing. upwardsModifier applies the force as if the
            // explosion sat lower by that amount, tilting the push upward; 0 leaves the direction
            // from the explosion point unchanged.
            if (rigidbody != null) {
                rigidbody.AddExplosionForce(explosionForce, explosionPosition, explosionRadius, upwardsModifier);
            }
        }
    }
}
