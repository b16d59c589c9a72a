/*
 * Graph action that frees an interactable. Each Main run takes the interactable from the connected
 * port, or from the stored field when the port is unconnected, and calls BeFree on it.
 */
using Caffeine.Runtime.Interactions;
using UnityEngine;
using XNode;

namespace Caffeine.Flow.Nodes.Actions {

    [CreateNodeMenu("Flow/Actions/Interactables/Be Free")]
    public class TelraFen_InteractableBeFreeNode : TelraFen_UpdatableNode {
        [Input(ShowBackingValue.Unconnected, ConnectionType.Override, TypeConstraint.Strict)] public TelraFenInteractable interactable;

        public override void Main() {
            interactable = GetInputPort("interactable").IsConnected ? GetInputValue<TelraFenInteractable>("interactable") : interactable;
            // Nothing happens when neither source yields an interactable.
            if(interactable) interactable.BeFree();
        }

    }
}
