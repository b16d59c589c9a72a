/*
 * Graph value node that reports whether an interactable is being held. The value is read through a
 * cached delegate when requested, not in an update step.
 */
using UnityEngine;
using XNode;
using Caffeine.Runtime.Interactions;

namespace Caffeine.Flow.Nodes.Actions {

    [CreateNodeMenu("Flow/Actions/Interactables/Interactable IsBeingHeld")]
    public class TelraFen_InteractableIsBeingHeldNode : TelraFen_Node {
        [Input(ShowBackingValue.Unconnected, ConnectionType.Override, TypeConstraint.Strict)] public TelraFenInteractable interactable;
        [Output] public bool isBeingHeld;

        /// <summary>
        /// fieldName is ignored: every request gets the same Func, created on the first call and
        /// reused afterwards.
        /// </summary>
        public override System.Delegate GetDelegate(string fieldName){
            if(IsBeingHeldOutput == null)IsBeingHeldOutput = IsBeingHeld;
            return IsBeingHeldOutput;
        }

        public System.Func<bool> IsBeingHeldOutput;
        public bool IsBeingHeld() {
            // A connected port wins over the stored field, and the pulled value is also written
            // into the field.
            interactable = GetInputPort("interactable").IsConnected ? GetInputValue<TelraFenInteractable>("interactable") : interactable;
            if(interactable) {
                return interactable.IsBeingHeld();
            }
            // With no interactable the result is false rather than an error.
            return false;
        }

    }
}
