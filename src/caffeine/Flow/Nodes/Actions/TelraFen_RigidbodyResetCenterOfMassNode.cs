/*
 * Action node that calls Rigidbody.ResetCenterOfMass on the body from its connection, or on the
 * last stored body when unlinked. Main does nothing when no body is available.
 */
namespace Caffeine.Flow.Nodes.Actions
{
    using Flow.Nodes;
    using UnityEngine;
    using XNode;

    [Node.CreateNodeMenu("Flow/Actions/Rigidbody/Rigidbody ResetCenterOfMass ()")]
    public class TelraFen_RigidbodyResetCenterOfMassNode : TelraFen_UpdatableNode
    {
        [Node.Input(typeConstraint = Node.TypeConstraint.Strict, backingValue = Node.ShowBackingValue.Never, connectionType = Node.ConnectionType.Override)]
public UnityEngine.Rigidbody rigidbody;

        public override void Main()
        {
            if (GetInputPort("rigidbody").Connection != null)
            {
                rigidbody = GetInputValue<UnityEngine.Rigidbody>("rigidbody", default);
            }
            // A destroyed Rigidbody also compares equal to null here, so the call is skipped for
            // it.
            if (rigidbody != null)
            {
                rigidbody.ResetCenterOfMass();
            }
        }
    }
}
