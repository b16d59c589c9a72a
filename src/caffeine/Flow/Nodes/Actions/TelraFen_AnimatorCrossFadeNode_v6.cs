/*
 * A graph node that crossfades an Animator into a hashed state on a given layer. Main refreshes
 * stateHashName, normalizedTransitionDuration, layer and animator from any linked port, otherwise
 * keeping the node's own values, then calls the three-argument CrossFade, so both time offsets
 * take that overload's defaults.
 */
using UnityEngine;
using XNode;


namespace Caffeine.Flow.Nodes.Actions
{
    [CreateNodeMenu("Flow/Actions/Animator/Animator CrossFade (stateHashName, normalizedTransitionDuration, layer)")]
    public class TelraFen_AnimatorCrossFadeNode_v6 : TelraFen_UpdatableNode
    {
        [Input(ShowBackingValue.Never, ConnectionType.Override, typeConstraint = TypeConstraint.Strict)]
        public Animator animator;
        [Input(ShowBackingValue.Unconnected, ConnectionType.Override, typeConstraint = TypeConstraint.Strict)]
        public int stateHashName;
        [Input(ShowBackingValue.Unconnected, ConnectionType.Override, typeConstraint = TypeConstraint.Strict)]
        public float normalizedTransitionDuration;
        [Input(ShowBackingValue.Unconnected, ConnectionType.Override, typeConstraint = TypeConstraint.Strict)]
        public int layer;

        public override void Main()
        {
            var stateHashName_Port = GetInputPort("stateHashName");
            // Only a linked port overwrites the field, and the value then persists on the node
            // after the link is removed.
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

            var animator_Port = GetInputPort("animator");
            if(animator_Port.Connection !=null)
            {
                this.animator = GetInputValue("animator", this.animator);
            }

            // Without an Animator no call is made.
            if(animator != null)
            {
                // Example: duration 0.5 on layer 0 blends over half of the current base-layer
                // state's length.
                animator.CrossFade(stateHashName,normalizedTransitionDuration,layer);
            }

        }


    }
}
