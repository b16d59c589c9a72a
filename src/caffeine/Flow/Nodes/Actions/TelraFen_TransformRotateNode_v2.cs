/*
 * Rotates a connected Transform by three Euler angles in degrees, about its own or the world axes,
 * each time Main runs, and lays out the node's fields in the graph editor. Main refreshes the
 * angle fields from connected ports, then refreshes the target, and only then rotates, so one call
 * uses the values fetched in that same call.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using XNode;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
    [Node.CreateNodeMenu("Flow/Actions/Transform/Transform Rotate (xAngle, yAngle, zAngle, relativeTo)")]
    public class TelraFen_TransformRotateNode_v2 : TelraFen_UpdatableNode
    {
        /// <summary>
        /// The target arrives only through a link: Never hides any inline field, and Override keeps
        /// at most one connection.
        /// </summary>
        [Node.Input(ShowBackingValue.Never, ConnectionType.Override, TypeConstraint.Strict)]
        public Transform transform;

        [Node.Input(ShowBackingValue.Unconnected, ConnectionType.Override, TypeConstraint.Strict)]
        public float xAngle;

        [Node.Input(ShowBackingValue.Unconnected, ConnectionType.Override, TypeConstraint.Strict)]
        public float yAngle;

        [Node.Input(ShowBackingValue.Unconnected, ConnectionType.Override, TypeConstraint.Strict)]
        public float zAngle;

        /// <summary>
        /// This field has no port, so it is set only in the editor: Self turns about the
        /// Transform's local axes and World about the world axes.
        /// </summary>
        [NodeEnumAttribute]
        public Space relativeTo;

        public override void Main()
        {
            // Local _Variables
            if (GetInputPort("xAngle").Connection != null) xAngle = GetInputValue("xAngle", 0f);
            // A connected value is stored back in the field, so after the link is removed the last
            // received angle stays in use until it is edited.
            if (GetInputPort("yAngle").Connection != null) yAngle = GetInputValue("yAngle", 0f);
            if (GetInputPort("zAngle").Connection != null) zAngle = GetInputValue("zAngle", 0f);
            // Node _Functions
            // Ref : https://docs.unity3d.com/ScriptReference/Transform.Rotate.html
            // Func : Transform.Rotate(Single x, Single y, Single z, Space relativeTo)
            if (GetInputPort("transform").Connection != null) transform = GetInputValue("transform", (Transform)null);
            // Rotation accumulates rather than being set: with yAngle 1, ninety calls leave a 90
            // degree turn. A missing or destroyed Transform compares equal to null and is skipped.
            if (transform != null) transform.Rotate(xAngle, yAngle, zAngle, relativeTo);
        }
    }

    [XNodeEditor.NodeEditor.CustomNodeEditor(typeof(TelraFen_TransformRotateNode_v2))]
    public class TelraFen_TransformRotateNode_v2Editor : TelraFen_UpdatableNodeEditor
    {
        public override void OnBodyGUI()
        {
            // Call base GUI behavior
            base.OnBodyGUI();
            serializedObject.Update();
            // Editor GUI Fields
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("transform"));
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("xAngle"));
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("yAngle"));
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("zAngle"));
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("relativeTo"));
            serializedObject.ApplyModifiedProperties();
        }
    }
}
