/*
 * Drives a Unity Animator cross-fade to a state picked by string name from a flow graph node, with
 * the transition length given in seconds. Each value is an xNode input port that falls back to the
 * field typed on the node when nothing is wired in. Main pulls every connected value into its
 * field, resolves the Animator last, then calls CrossFadeInFixedTime with all five arguments.
 */
using UnityEngine;
using XNode;

namespace Caffeine.Flow.Nodes.Actions
{
    [CreateNodeMenu("Flow/Actions/Animator/Animator CrossFadeInFixedTime (stateName, fixedTransitionDuration, layer, fixedTimeOffset, normalizedTransitionTime)")]
    public class TelraFen_AnimatorCrossFadeInFixedTimeNode_v3 : TelraFen_UpdatableNode
    {
        /// <summary>
        /// No backing field is ever shown, so the Animator can only arrive through a connection;
        /// until one delivers a value the field stays null.
        /// </summary>
        [Input(backingValue = ShowBackingValue.Never, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)]
        public Animator animator;

        [Input(backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)]
        public string stateName;

        [Input(backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)]
        public float fixedTransitionDuration;

        [Input(backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)]
        public int layer;

        [Input(backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)]
        public float fixedTimeOffset;

        [Input(backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)]
        public float normalizedTransitionTime;

        public override void Main()
        {
            // A connected port overwrites the field, so a pulled value stays stored on the node
            // and is reused if the port is later disconnected. An unconnected port leaves the
            // typed value in place.
            if (GetInputPort("stateName").Connection != null)
            {
                stateName = GetInputValue("stateName", default(string));
            }

            if (GetInputPort("fixedTransitionDuration").Connection != null)
            {
                fixedTransitionDuration = GetInputValue("fixedTransitionDuration", 0f);
            }

            if (GetInputPort("layer").Connection != null)
            {
                layer = GetInputValue("layer", 0);
            }

            if (GetInputPort("fixedTimeOffset").Connection != null)
            {
                fixedTimeOffset = GetInputValue("fixedTimeOffset", 0f);
            }

            if (GetInputPort("normalizedTransitionTime").Connection != null)
            {
                normalizedTransitionTime = GetInputValue("normalizedTransitionTime", 0f);
            }

            if (GetInputPort("animator").Connection != null)
            {
                animator = GetInputValue("animator", default(Animator));
            }

            // Unity's overloaded null check also treats a destroyed Animator as null, so a missing
            // or destroyed Animator makes the node skip the call instead of throwing.
            if (animator != null)
            {
                animator.CrossFadeInFixedTime(stateName, fixedTransitionDuration, layer, fixedTimeOffset, normalizedTransitionTime);
            }
        }
    }
}
