/*
 * A graph node that crossfades an Animator into a state given by hash. Main refreshes the state
 * hash, the duration and the animator from any linked port, otherwise keeping the node's own
 * values, then calls the two-argument CrossFade, so layer and offsets take that overload's
 * defaults.
 */
using UnityEngine;
using XNode;


namespace Caffeine.Flow.Nodes.Actions
{
    [CreateNodeMenu("Flow/Actions/Animator/Animator CrossFade (stateHashName, normalizedTransitionDuration)")]
    public class TelraFen_AnimatorCrossFadeNode_v7 : TelraFen_UpdatableNode
    {
        [Input(ShowBackingValue.Never, ConnectionType.Override, typeConstraint = TypeConstraint.Strict)]
        public Animator animator;
        [Input(ShowBackingValue.Unconnected, ConnectionType.Override, typeConstraint = TypeConstraint.Strict)]
        public int stateHashName;
        [Input(ShowBackingValue.Unconnected, ConnectionType.Override, typeConstraint = TypeConstraint.Strict)]
        public float normalizedTransitionDuration;


        public override void Main()
        {
            var stateHashName_Port = GetInputPort("stateHashName");
            // A linked value overwrites the field and stays there after the link is removed.
            if(stateHashName_Port.Connection !=null)
            {
                this.stateHashName = GetInputValue("stateHashName", this.stateHashName);
            }

            var normalizedTransitionDuration_Port = GetInputPort("normalizedTransitionDuration");
            if(normalizedTransitionDuration_Port.Connection !=null)
            {
                this.normalizedTransitionDuration = GetInputValue("normalizedTransitionDuration", this.normalizedTransitionDuration);
            }

            var animator_Port = GetInputPort("animator");
            if(animator_Port.Connection !=null)
            {
                this.animator = GetInputValue("animator", this.animator);
            }

            if(animator != null)
            {
                // Skipped when no Animator is set; duration 1 blends over one full length of the
                // current state.
                animator.CrossFade(stateHashName,normalizedTransitionDuration);
            }
        }
    }
}
