/*
 * A graph node that crossfades an Animator into a state named by string, with control over layer
 * and start times. Main pulls the animator and each of the five value inputs from its connection
 * when linked, otherwise using the inline field, then issues one five-argument CrossFade. With no
 * Animator nothing plays, but the pulled values are still stored on the node.
 */
using UnityEngine;
using XNode;


namespace Caffeine.Flow.Nodes.Actions
{
    [CreateNodeMenu("Flow/Actions/Animator/Animator CrossFade (stateName, normalizedTransitionDuration, layer, normalizedTimeOffset, normalizedTransitionTime)")]
    public class TelraFen_AnimatorCrossFadeNode_v3 : TelraFen_UpdatableNode
    {
        /// <summary>
        /// ShowBackingValue.Never gives this port no inline field, so the Animator is expected to
        /// arrive over a connection.
        /// </summary>
        [Input(ShowBackingValue.Never, ConnectionType.Override, typeConstraint = TypeConstraint.Strict)]
        public Animator animator;
        [Input(ShowBackingValue.Unconnected, ConnectionType.Override, typeConstraint = TypeConstraint.Strict)]
        public string stateName;
        [Input(ShowBackingValue.Unconnected, ConnectionType.Override, typeConstraint = TypeConstraint.Strict)]
        public float normalizedTransitionDuration;
        /// <summary>
        /// The Animator layer index in which the target state is looked up; it is passed to
        /// CrossFade unchanged.
        /// </summary>
        [Input(ShowBackingValue.Unconnected, ConnectionType.Override, typeConstraint = TypeConstraint.Strict)]
        public int layer;
        [Input(ShowBackingValue.Unconnected, ConnectionType.Override, typeConstraint = TypeConstraint.Strict)]
        public float normalizedTimeOffset;
        [Input(ShowBackingValue.Unconnected, ConnectionType.Override, typeConstraint = TypeConstraint.Strict)]
        public float normalizedTransitionTime;

        public override void Main()
        {
            var stateName_Port = GetInputPort("stateName");
            // A port is read only while linked, and the value read overwrites the field, so once a
            // link is removed the node keeps using the last received value.
            if(stateName_Port.Connection !=null)
            {
                this.stateName = GetInputValue("stateName", this.stateName);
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

            if(animator != null)
            {
                // normalizedTimeOffset sets where in the target state playback begins, for example
                // 0.5 starts it halfway through; normalizedTransitionTime sets how far into the
                // blend itself to start, from 0 to 1.
                animator.CrossFade(stateName,normalizedTransitionDuration,layer,normalizedTimeOffset,normalizedTransitionTime);
            }

        }


    }
}
