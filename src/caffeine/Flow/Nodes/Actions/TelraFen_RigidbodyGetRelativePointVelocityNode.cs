/*
 * Wraps Rigidbody.GetRelativePointVelocity as a node. Main pulls connected inputs into their
 * fields and stores in value the world velocity of relativePoint, which is a point in the body's
 * local space. GetValue is the delegate handed out by GetDelegate, and it reruns Main on each
 * call, so readers see the current velocity.
 */
namespace Caffeine.Flow.Nodes.Actions
{
    using System;
    using Flow.Nodes;
    using UnityEngine;
    using XNode;

    [Node.CreateNodeMenu("Flow/Actions/Rigidbody/Rigidbody GetRelativePointVelocity (relativePoint)")]
    public class TelraFen_RigidbodyGetRelativePointVelocityNode : TelraFen_UpdatableNode
    {
        [Node.Input(typeConstraint = Node.TypeConstraint.Strict, backingValue = Node.ShowBackingValue.Never, connectionType = Node.ConnectionType.Override)]
public UnityEngine.Rigidbody rigidbody;
[Node.Input(typeConstraint = Node.TypeConstraint.Strict, backingValue = Node.ShowBackingValue.Unconnected, connectionType = Node.ConnectionType.Override)]
public UnityEngine.Vector3 relativePoint;
[Output] public UnityEngine.Vector3 value;
public Func<UnityEngine.Vector3> OutputValue;

        
        /// <summary>
        /// One delegate is created on the first request and then returned for any fieldName.
        /// </summary>
        public override Delegate GetDelegate(string fieldName)
        {
            OutputValue ??= GetValue;
            return OutputValue;
        }
        
        public UnityEngine.Vector3 GetValue()
        {
            Main();
            return value;
        }

        public override void Main()
        {
            // A connected input overwrites the field, and the field keeps that value after the
            // link is removed.
            if (GetInputPort("relativePoint").Connection != null)
            {
                relativePoint = GetInputValue<UnityEngine.Vector3>("relativePoint", default);
            }
            if (GetInputPort("rigidbody").Connection != null)
            {
                rigidbody = GetInputValue<UnityEngine.Rigidbody>("rigidbody", default);
            }
            // Example: take an unrotated body with its centre of mass at its origin, no linear
            // velocity and angular velocity (0, 0, 1). For relativePoint (1, 0, 0) it gives (0, 1,
            // 0).
            if (rigidbody != null)
            {
                value = rigidbody.GetRelativePointVelocity(relativePoint);
            }
            else
            {
                value = default;
            }
        }
    }
}
