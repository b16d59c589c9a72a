/*
 * Action node that calls Rigidbody.MoveRotation with rot on the chosen body. Main refreshes rot
 * and the body from any connected ports and otherwise keeps the stored values. It skips the call
 * when no body is set.
 */
namespace Caffeine.Flow.Nodes.Actions
{
    using Flow.Nodes;
    using UnityEngine;
    using XNode;

    [Node.CreateNodeMenu("Flow/Actions/Rigidbody/Rigidbody MoveRotation (rot)")]
    public class TelraFen_RigidbodyMoveRotationNode : TelraFen_UpdatableNode
    {
        [Node.Input(typeConstraint = Node.TypeConstraint.Strict, backingValue = Node.ShowBackingValue.Never, connectionType = Node.ConnectionType.Override)]
public UnityEngine.Rigidbody rigidbody;
[Node.Input(typeConstraint = Node.TypeConstraint.Strict, backingValue = Node.ShowBackingValue.Unconnected, connectionType = Node.ConnectionType.Override)]
public UnityEngine.Quaternion rot;

        public override void Main()
        {
            // Pulling the connected value into rot means the last received rotation persists once
            // the link is removed.
            if (GetInputPort("rot").Connection != null)
            {
                rot = GetInputValue<UnityEngine.Quaternion>("rot", default);
            }
            if (GetInputPort("rigidbody").Connection != null)
            {
                rigidbody = GetInputValue<UnityEngine.Rigidbody>("rigidbody", default);
            }
            if (rigidbody != null)
            {
                rigidbody.MoveRotation(rot);
            }
        }
    }
}
