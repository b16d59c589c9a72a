/*
 * Flow-graph action that fires an Animator trigger by integer id rather than by name. The id comes
 * from a connected port or the inline field, and the call is skipped without an Animator.
 */
namespace Caffeine.Flow.Nodes.Actions
{
    using UnityEngine;
    using XNode;
    
    [CreateNodeMenu("Flow/Actions/Animator/Animator SetTrigger (id)")]
    public class TelraFen_AnimatorSetTriggerNode_v1 : TelraFen_UpdatableNode
    {
        [Input(backingValue = ShowBackingValue.Never, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)] public Animator animator;
        /// <summary>
        /// This is an integer parameter id passed straight to SetTrigger(int), and the code does
        /// not check it against the Animator's parameters.
        /// </summary>
        [Input(backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)] public int id;
        public override void Main()
        {
            // A linked id overwrites the stored one, with 0 as the fallback if the source gives no
            // value.
            if (GetInputPort("id").Connection != null)
            {
                id = GetInputValue("id", 0);
            }
            if (GetInputPort("animator").Connection != null)
            {
                animator = GetInputValue<Animator>("animator", null);
            }

            if (animator != null)
            {
                animator.SetTrigger(id);
            }
        }
    }
}
