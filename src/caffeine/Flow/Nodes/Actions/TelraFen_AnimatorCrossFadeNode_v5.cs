/*
 * A graph node that crossfades an Animator into a hashed state on a chosen layer, starting at a
 * chosen point in that state. Main refreshes the four value inputs and the animator from any
 * linked port, otherwise keeping the node's own values, then calls the four-argument CrossFade,
 * leaving normalizedTransitionTime at that overload's default.
 */
using UnityEngine;
using XNode;


namespace Caffeine.Flow.Nodes.Actions
{
    [CreateNodeMenu("Flow/Actions/Animator/Animator CrossFade (stateHashName, normalizedTransitionDuration, layer, normalizedTimeOffset)")]
    public class TelraFen_AnimatorCrossFadeNode_v5 : TelraFen_UpdatableNode
    {
        /// <summary>
        /// No inline field is shown for this port, so the Animator is expected to come from a
        /// connection.
        /// </summary>
        [Input(ShowBackingValue.Never, ConnectionType.Override, typeConstraint = TypeConstraint.Strict)]
        public Animator animator;
        [Input(ShowBackingValue.Unconnected, ConnectionType.Override, typeConstraint = TypeConstraint.Strict)]
        public int stateHashName;
        [Input(ShowBackingValue.Unconnected, ConnectionType.Override, typeConstraint = TypeConstraint.Strict)]
        public float normalizedTransitionDuration;
        [Input(ShowBackingValue.Unconnected, ConnectionType.Override, typeConstraint = TypeConstraint.Strict)]
        public int layer;
        [Input(ShowBackingValue.Unconnected, ConnectionType.Override, typeConstraint = TypeConstraint.Strict)]
        public float normalizedTimeOffset;

        public override void Main()
        {
            var stateHashName_Port = GetInputPort("stateHashName");
            // The linked value is written into the field, so the node keeps the last value it
            // received after a disconnect.
            if(stateHashName_Port.Connection !=null)
            {
                this.stateHashName = GetInputValue("stateHashName", this.stateHashName);
            }

            var normalizedTransitionDuration_Port = GetInputPort("normalizedTransitionDuration");
            if(normalizedTransitionDuration_Port.Connection !=null)
            {
                this.normalizedTransitionDuration = GetInputValue("normalizedTransitionDuration", this.normalizedTransitionDuration);
            }

            var layer_Port = GetInputPort("layer");
            if(layer_Port.Connection !=null)
            {
                this.layer = GetInputValue("layer", this.layer);
            }

            var normalizedTimeOffset_Port = GetInputPort("normalizedTimeOffset");
            if(normalizedTimeOffset_Port.Connection !=null)
            {
                this.normalizedTimeOffset = GetInputValue("normalizedTimeOffset", this.normalizedTimeOffset);
            }

            var animator_Port = GetInputPort("animator");
            if(animator_Port.Connection !=null)
            {
                this.animator = GetInputValue("animator", this.animator);
            }

            // With no Animator the crossfade is skipped silently.
            if(animator != null)
            {
                // Example: normalizedTimeOffset 0.25 with duration 0.1 blends over a tenth of the
                // current state's length and starts the target state a quarter of the way in.
                animator.CrossFade(stateHashName,normalizedTransitionDuration,layer,normalizedTimeOffset);
            }

        }


    }
}
