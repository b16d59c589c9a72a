/*
 * Wraps Transform.InverseTransformDirection, which converts direction from world space to the
 * transform's local space. Only rotation is used, so scale and position don't affect the result.
 * Main pulls connected inputs into the fields before computing value. GetValue, returned by
 * GetDelegate, reruns Main on each call.
 */
namespace Caffeine.Flow.Nodes.Actions
{
    using System;
    using Flow.Nodes;
    using UnityEngine;
    using XNode;

    [Node.CreateNodeMenu("Flow/Actions/Transform/Transform InverseTransformDirection (direction)")]
    public class TelraFen_TransformInverseTransformDirectionNode : TelraFen_UpdatableNode
    {
        [Node.Input(typeConstraint = Node.TypeConstraint.Strict, backingValue = Node.ShowBackingValue.Never, connectionType = Node.ConnectionType.Override)]
public UnityEngine.Transform transform;
[Node.Input(typeConstraint = Node.TypeConstraint.Strict, backingValue = Node.ShowBackingValue.Unconnected, connectionType = Node.ConnectionType.Override)]
public UnityEngine.Vector3 direction;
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
            if (GetInputPort("direction").Connection != null)
            {
                direction = GetInputValue<UnityEngine.Vector3>("direction", default);
            }
            if (GetInputPort("transform").Connection != null)
            {
                transform = GetInputValue<UnityEngine.Transform>("transform", default);
            }
            // Example: with the transform rotated 90 degrees about Y, world direction (1, 0, 0)
            // becomes local (0, 0, 1). With no transform, value is a zero vector.
            if (transform != null)
            {
                value = transform.InverseTransformDirection(direction);
            }
            else
            {
                value = default;
            }
        }
    }
}
