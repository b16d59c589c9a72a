/*
 * Does the same local-space direction conversion as the Vector3 variant, with the vector given as
 * three float inputs that can each be linked or typed. Reading the output runs GetValue, which
 * calls Main to refresh the linked inputs and recompute value before returning it. Without a live
 * Transform the output is Vector3.zero.
 */
using System;
using UnityEngine;
using XNode;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
    [CreateNodeMenu("Flow/Actions/Transform/Transform InverseTransformVector (x, y, z)")]
    public class TelraFen_TransformInverseTransformVectorNode_v1 : TelraFen_UpdatableNode
    {
        /// <summary>
        /// Unconnected shows the inline Transform field only while no link exists. Override means a
        /// new link replaces the old one, so there is at most one Connection to check.
        /// </summary>
        [Input(backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Inherited)]
        public Transform transform;

        [Input(backingValue = ShowBackingValue.Always, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Inherited)]
        public float x;

        [Input(backingValue = ShowBackingValue.Always, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Inherited)]
        public float y;

        [Input(backingValue = ShowBackingValue.Always, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Inherited)]
        public float z;
        [Output] public Vector3 value;

        public Func<Vector3> OutputValue;

        public override Delegate GetDelegate(string fieldName)
        {
            if (OutputValue == null) OutputValue = GetValue;
            return OutputValue;
        }

        public Vector3 GetValue()
        {
            Main();
            return value;
        }

        public override void Main()
        {
            // A linked value overwrites the serialized component, so after unlinking, the field
            // keeps the last pulled value rather than the earlier typed one.
            var xobj = GetInputPort("x").Connection;
            if (xobj != null)
            {
                x = GetInputValue("x", x);
            }

            var yobj = GetInputPort("y").Connection;
            if (yobj != null)
            {
                y = GetInputValue("y", y);
            }

            var zobj = GetInputPort("z").Connection;
            if (zobj != null)
            {
                z = GetInputValue("z", z);
            }

            var transformNode = GetInputPort("transform").Connection;
            if (transformNode != null)
            {
                transform = GetInputValue("transform", transform);
            }

            if (transform != null)
            {
                // Rotation and scale apply but position does not: a Transform rotated 90 degrees
                // about Y maps world (0,0,-1) to local (1,0,0) no matter where it is placed.
                value = transform.InverseTransformVector(x, y, z);
            }
            else
            {
                value = default;
            }
        }
    }

    [CustomNodeEditor(typeof(TelraFen_TransformInverseTransformVectorNode_v1))]
    public class TelraFen_TransformInverseTransformVectorNode_v1Editor : TelraFen_UpdatableNodeEditor
    {
        public override void OnBodyGUI()
        {
            base.OnBodyGUI();

            // Fields are drawn between Update and ApplyModifiedProperties so that inline edits to
            // x, y, z and the Transform reach the node.
            serializedObject.Update();

            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("transform"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("x"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("y"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("z"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("value"), true);

            serializedObject.ApplyModifiedProperties();
        }
    }
}
