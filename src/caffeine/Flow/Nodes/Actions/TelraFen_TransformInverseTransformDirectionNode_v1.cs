/*
 * Performs the same world-to-local direction conversion as the Vector3 node, but takes the
 * direction as three float inputs x, y and z. Main pulls each connected component into its field,
 * then the transform, and stores the local-space direction in value. Without a transform, value is
 * a zero vector. GetValue, returned by GetDelegate, reruns Main on each call.
 */
namespace Caffeine.Flow.Nodes.Actions
{
    using System;
    using Flow.Nodes;
    using UnityEngine;
    using XNode;

    [Node.CreateNodeMenu("Flow/Actions/Transform/Transform InverseTransformDirection (x, y, z)")]
    public class TelraFen_TransformInverseTransformDirectionNode_v1 : TelraFen_UpdatableNode
    {
        [Node.Input(typeConstraint = Node.TypeConstraint.Strict, backingValue = Node.ShowBackingValue.Never, connectionType = Node.ConnectionType.Override)]
public UnityEngine.Transform transform;
[Node.Input(typeConstraint = Node.TypeConstraint.Strict, backingValue = Node.ShowBackingValue.Unconnected, connectionType = Node.ConnectionType.Override)]
public float x;
[Node.Input(typeConstraint = Node.TypeConstraint.Strict, backingValue = Node.ShowBackingValue.Unconnected, connectionType = Node.ConnectionType.Override)]
public float y;
[Node.Input(typeConstraint = Node.TypeConstraint.Strict, backingValue = Node.ShowBackingValue.Unconnected, connectionType = Node.ConnectionType.Override)]
public float z;
[Output] public UnityEngine.Vector3 value;
public Func<UnityEngine.Vector3> OutputValue;

        
        /// <summary>
        /// The same delegate is built once and returned for any fieldName.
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
            // Each component is pulled on its own, so a linked x can mix with typed-in y and z
            // values.
            if (GetInputPort("x").Connection != null)
            {
                x = GetInputValue<float>("x", default);
            }
            if (GetInputPort("y").Connection != null)
            {
                y = GetInputValue<float>("y", default);
            }
            if (GetInputPort("z").Connection != null)
            {
                z = GetInputValue<float>("z", default);
            }
            if (GetInputPort("transform").Connection != null)
            {
                transform = GetInputValue<UnityEngine.Transform>("transform", default);
            }
            // Example: a transform rotated 90 degrees about Y turns x, y, z = 1, 0, 0 into (0, 0,
            // 1). Scale does not change the result's length.
            if (transform != null)
            {
                value = transform.InverseTransformDirection(x, y, z);
            }
            else
            {
                value = default;
            }
        }
    }
}
