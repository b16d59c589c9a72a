/*
 * Flow-graph action that, each time Main runs, takes an Animator and a world position from its
 * ports and passes the position to Animator.SetLookAtPosition. When no Animator is available the
 * call is skipped without error.
 */
namespace Caffeine.Flow.Nodes.Actions
{
    using UnityEngine;
    using XNode;
    
    [CreateNodeMenu("Flow/Actions/Animator/Animator SetLookAtPosition (lookAtPosition)")]
    public class TelraFen_AnimatorSetLookAtPositionNode : TelraFen_UpdatableNode
    {
        /// <summary>
        /// This port has no inline field, so it is only filled through a connection, and a value
        /// pulled earlier stays in the field after the link is removed.
        /// </summary>
        [Input(backingValue = ShowBackingValue.Never, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)] public Animator animator;
        [Input(backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)] public Vector3 lookAtPosition;
        public override void Main()
        {
            // A connected port replaces the stored position on every run; if it is unconnected,
            // the value typed in the node body is used as is.
            if (GetInputPort("lookAtPosition").Connection != null)
            {
                lookAtPosition = GetInputValue("lookAtPosition", default(Vector3));
            }
            if (GetInputPort("animator").Connection != null)
            {
                animator = GetInputValue<Animator>("animator", null);
            }

            if (animator != null)
            {
                animator.SetLookAtPosition(lookAtPosition);
            }
        }
    }
}
