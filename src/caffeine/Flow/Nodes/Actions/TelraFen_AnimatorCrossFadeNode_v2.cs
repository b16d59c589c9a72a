/*
 * A graph node that makes an Animator blend into a state chosen by name. Each run of Main
 * refreshes stateName, normalizedTransitionDuration and animator from any linked input, otherwise
 * keeping the value set on the node. It then calls CrossFade with only those two arguments, so
 * layer and offsets take that overload's defaults.
 */
using UnityEngine;
using XNode;


namespace Caffeine.Flow.Nodes.Actions
{
    [CreateNodeMenu("Flow/Actions/Animator/Animator CrossFade (stateName, normalizedTransitionDuration)")]
    public class TelraFen_AnimatorCrossFadeNode_v2 : TelraFen_UpdatableNode
    {
        [Input(ShowBackingValue.Never, ConnectionType.Override, typeConstraint = TypeConstraint.Strict)]
        public Animator animator;
        [Input(ShowBackingValue.Unconnected, ConnectionType.Override, typeConstraint = TypeConstraint.Strict)]
        public string stateName;
        [Input(ShowBackingValue.Unconnected, ConnectionType.Override, typeConstraint = TypeConstraint.Strict)]
        public float normalizedTransitionDuration;

        public override void Main()
        {
            var stateName_Port = GetInputPort("stateName");
            // Only a linked port replaces the field, and the received value is stored back into
            // it, so after the link is removed the field keeps the last value it got rather than
            // what was typed in.
            if(stateName_Port.Connection !=null)
            {
                this.stateName = GetInputValue("stateName", this.stateName);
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
                // The duration is a fraction of the current state's length: with a 2 s state, 0.25
                // blends over 0.5 s.
                animator.CrossFade(stateName,normalizedTransitionDuration);
            }

        }


    }
}
