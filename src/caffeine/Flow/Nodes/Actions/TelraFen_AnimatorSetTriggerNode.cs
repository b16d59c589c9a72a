/*
 * Flow-graph action that fires an Animator trigger named by a string, taken from a connected port
 * or from the node's inline text. The call is skipped when no Animator is set.
 */
namespace Caffeine.Flow.Nodes.Actions
{
    using UnityEngine;
    using XNode;
    
    [CreateNodeMenu("Flow/Actions/Animator/Animator SetTrigger (nName)")]
    public class TelraFen_AnimatorSetTriggerNode : TelraFen_UpdatableNode
    {
        [Input(backingValue = ShowBackingValue.Never, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)] public Animator animator;
        /// <summary>
        /// The trigger name is a string input; with Strict typing, only string outputs can connect
        /// to it.
        /// </summary>
        [Input(backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)] public string nName;
        public override void Main()
        {
            // When connected, the source's value replaces the typed name, and null is the fallback
            // if no value arrives.
            if (GetInputPort("nName").Connection != null)
            {
                nName = GetInputValue<string>("nName", null);
            }
            if (GetInputPort("animator").Connection != null)
            {
                animator = GetInputValue<Animator>("animator", null);
            }

            if (animator != null)
            {
                animator.SetTrigger(nName);
            }
        }
    }
}
