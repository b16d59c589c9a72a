/*
 * Action node that plays a named state on a layer with Animator.PlayInFixedTime. It reads
 * stateName, layer and the animator from links when connected and from serialized values
 * otherwise. It has no output, so it acts only when Main is invoked.
 */
using UnityEngine;
using UnityEditor;
using XNode;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
[CreateNodeMenu("Flow/Actions/Animator/Animator PlayInFixedTime (stateName, layer)")]
    public class TelraFen_AnimatorPlayInFixedTimeNode : TelraFen_UpdatableNode
    {
        [Input(ShowBackingValue.Never, ConnectionType.Override, TypeConstraint.Strict)] public Animator animator;
        [Input(ShowBackingValue.Unconnected, ConnectionType.Override, TypeConstraint.Strict)] public string stateName;
        /// <summary>
        /// Passed as given; the serialized default of 0 targets the first layer.
        /// </summary>
        [Input(ShowBackingValue.Unconnected, ConnectionType.Override, TypeConstraint.Strict)] public int layer;

        
        public override void Main()
        {
            if (GetInputPort("stateName").Connection != null) {
                stateName = GetInputValue<string>("stateName");
            }

            if (GetInputPort("layer").Connection != null) {
                layer = GetInputValue<int>("layer");
            }

            if (GetInputPort("animator").Connection != null) {
                animator = GetInputValue<Animator>("animator");
            }
            // When no animator is available, nothing is played.
            if (animator != null) {
                animator.PlayInFixedTime(stateName, layer);
            }
        }
    }
}
