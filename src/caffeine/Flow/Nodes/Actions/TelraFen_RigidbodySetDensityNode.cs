/*
 * Action node that calls Rigidbody.SetDensity, which has Unity recompute the body's mass from this
 * density and its colliders. Main refreshes density and the body from connected ports and skips
 * the call when no body is set.
 */
namespace Caffeine.Flow.Nodes.Actions
{
    using Flow.Nodes;
    using UnityEngine;
    using XNode;

    [Node.CreateNodeMenu("Flow/Actions/Rigidbody/Rigidbody SetDensity (density)")]
    public class TelraFen_RigidbodySetDensityNode : TelraFen_UpdatableNode
    {
        [Node.Input(typeConstraint = Node.TypeConstraint.Strict, backingValue = Node.ShowBackingValue.Never, connectionType = Node.ConnectionType.Override)]
public UnityEngine.Rigidbody rigidbody;
/// <summary>
/// Density is editable inline only while unconnected; a connected value overwrites the stored
/// density on each run.
/// </summary>
[Node.Input(typeConstraint = Node.TypeConstraint.Strict, backingValue = Node.ShowBackingValue.Unconnected, connectionType = Node.ConnectionType.Override)]
public float density;

        public override void Main()
        {
            if (GetInputPort("density").Connection != null)
            {
                density = GetInputValue<float>("density", default);
            }
            if (GetInputPort("rigidbody").Connection != null)
            {
                rigidbody = GetInputValue<UnityEngine.Rigidbody>("rigidbody", default);
            }
            if (rigidbody != null)
            {
                rigidbody.SetDensity(density);
            }
        }
    }
}
