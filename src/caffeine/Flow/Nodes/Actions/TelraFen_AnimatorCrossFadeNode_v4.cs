/*
 * A graph node that crossfades an Animator into a state identified by its integer hash rather than
 * its name, with layer, offset and transition-time control. Main refreshes each of the six inputs
 * from its connection when one exists, otherwise keeping the value set on the node, then issues a
 * single CrossFade only when an Animator is present.
 */
using UnityEngine;
using XNode;


namespace Caffeine.Flow.Nodes.Actions
{
    [CreateNodeMenu("Flow/Actions/Animator/Animator CrossFade (stateHashName, normalizedTransitionDuration, layer, normalizedTimeOffset, normalizedTransitionTime)")]
    public class TelraFen_AnimatorCrossFadeNode_v4 : TelraFen_UpdatableNode
    {
        [Input(ShowBackingValue.Never, ConnectionType.Override, typeConstraint = TypeConstraint.Strict)]
        public Animator animator;
        /// <summary>
        /// Integer hash of the target state, such as the value Animator.StringToHash returns for
        /// the state's name; passing an int selects CrossFade's hash overload.
        /// </summary>
        [Input(ShowBackingValue.Unconnected, ConnectionType.Override, typeConstraint = TypeConstraint.Strict)]
        public int stateHashName;
        [Input(ShowBackingValue.Unconnected, ConnectionType.Override, typeConstraint = TypeConstraint.Strict)]
        public float normalizedTransitionDuration;
        [Input(ShowBackingValue.Unconnected, ConnectionType.Override, typeConstraint = TypeConstraint.Strict)]
        public int layer;
        [Input(ShowBackingValue.Unconnected, ConnectionType.Override, typeConstraint = TypeConstraint.Strict)]
        public float normalizedTimeOffset;
        [Input(ShowBackingValue.Unconnected, ConnectionType.Override, typeConstraint = TypeConstraint.Strict)]
        public float normalizedTransitionTime;

        public override void Main()
        {
            var stateHashName_Port = GetInputPort("stateHashName");
            // Override connections allow one link per input, so at most one source feeds each
            // field.
            if(stateHashName_Port.Connection !=null)
            {
                // The strict type constraint on the port keeps outputs of another type from
                // being connected.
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

            var normalizedTransitionTime_Port = GetInputPort("normalizedTransitionTime");
            if(normalizedTransitionTime_Port.Connection !=null)
            {
                this.normalizedTransitionTime = GetInputValue("normalizedTransitionTime", this.normalizedTransitionTime);
            }

            var animator_Port = GetInputPort("animator");
            if(animator_Port.Connection !=null)
            {
                this.animator = GetInputValue("animator", this.animator);
            }

            // Without an Animator the call is skipped, yet the refreshed inputs stay in the
            // fields.
            if(animator != null)
            {
                // Example: layer 1, normalizedTransitionDuration 0.2 and both offsets 0 blend on
                // layer 1 into the hashed state over a fifth of the current state's length,
                // starting it at its beginning.
                animator.CrossFade(stateHashName,normalizedTransitionDuration,layer,normalizedTimeOffset,normalizedTransitionTime);
            }
        }


    }

}
