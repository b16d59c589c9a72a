/*
 * Does the same world-to-local point conversion as the Vector3 variant, but the point arrives as
 * three separate float inputs that can each be linked on their own. A pull through GetDelegate
 * runs GetValue, which calls Main to refresh the linked inputs and recompute value, then returns
 * it. A missing or destroyed Transform gives Vector3.zero.
 */
using System;
using UnityEngine;
using XNode;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
    [CreateNodeMenu("Flow/Actions/Transform/Transform InverseTransformPoint (x, y, z)")]
    public class TelraFen_TransformInverseTransformPointNode_v1 : TelraFen_UpdatableNode
    {
        [Input(backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Inherited)]
        public Transform transform;

        /// <summary>
        /// Always shows the inline field even when the port is linked, so an unlinked component
        /// keeps its typed value while the others come from connections.
        /// </summary>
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
            var xobj = GetInputPort("x").Connection;
            // Each axis is pulled independently: with only y linked to 5, and x and z typed as 1
            // and 2, the point used is (1,5,2).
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
                // With a rotation of 90 degrees about Y, no offset and unit scale, world (0,0,-1)
                // maps to local (1,0,0).
                value = transform.InverseTransformPoint(x, y, z);
            }
            else
            {
                value = default;
            }
        }
    }

    [CustomNodeEditor(typeof(TelraFen_TransformInverseTransformPointNode_v1))]
    public class TelraFen_TransformInverseTransformPointNode_v1Editor : TelraFen_UpdatableNodeEditor
    {
        public override void OnBodyGUI()
        {
            base.OnBodyGUI();

            // Update before drawing and ApplyModifiedProperties after are needed so the fields
            // show the node's current data and inline edits are written back to it.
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
