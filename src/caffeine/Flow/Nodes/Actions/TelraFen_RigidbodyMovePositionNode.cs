/*
 * Action node that calls Rigidbody.MovePosition with nPosition on the chosen body. Main refreshes
 * nPosition and the body from any connected ports and otherwise keeps the stored values. It does
 * nothing when no body is set.
 */
namespace Caffeine.Flow.Nodes.Actions
{
    using Flow.Nodes;
    using UnityEngine;
    using XNode;

    [Node.CreateNodeMenu("Flow/Actions/Rigidbody/Rigidbody MovePosition (position)")]
    public class TelraFen_RigidbodyMovePositionNode : TelraFen_UpdatableNode
    {
        [Node.Input(typeConstraint = Node.TypeConstraint.Strict, backingValue = Node.ShowBackingValue.Never, connectionType = Node.ConnectionType.Override)]
public UnityEngine.Rigidbody rigidbody;
/// <summary>
/// Unconnected shows an inline editor only while no link exists, so the typed position is used
/// until a connection overrides it.
/// </summary>
[Node.Input(typeConstraint = Node.TypeConstraint.Strict, backingValue = Node.ShowBackingValue.Unconnected, connectionType = Node.ConnectionType.Override)]
public UnityEngine.Vector3 nPosition;

        public override void Main()
        {
            if (GetInputPort("nPosition").Connection != null)
            {
                nPosition = GetInputValue<UnityEngine.Vector3>("nPosition", default);
            }
            if (GetInputPort("rigidbody").Connection != null)
            {
                rigidbody = GetInputValue<UnityEngine.Rigidbody>("rigidbody", default);
            }
            if (rigidbody != null)
            {
                rigidbody.MovePosition(nPosition);
            }
        }
    }
}
