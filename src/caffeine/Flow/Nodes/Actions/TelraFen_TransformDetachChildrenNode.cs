/*
 * Action node that calls Transform.DetachChildren, unparenting the children of the connected or
 * stored transform. Main skips the call when no transform is set.
 */
namespace Caffeine.Flow.Nodes.Actions
{
    using Flow.Nodes;
    using UnityEngine;
    using XNode;

    [Node.CreateNodeMenu("Flow/Actions/Transform/Transform DetachChildren ()")]
    public class TelraFen_TransformDetachChildrenNode : TelraFen_UpdatableNode
    {
        [Node.Input(typeConstraint = Node.TypeConstraint.Strict, backingValue = Node.ShowBackingValue.Never, connectionType = Node.ConnectionType.Override)]
public UnityEngine.Transform transform;

        public override void Main()
        {
            // The pulled transform is stored in the field, so it stays the target after the link
            // is removed.
            if (GetInputPort("transform").Connection != null)
            {
                transform = GetInputValue<UnityEngine.Transform>("transform", default);
            }
            if (transform != null)
            {
                transform.DetachChildren();
            }
        }
    }
}
