/*
 * Rotates a connected Transform by three Euler angles in degrees about its own local axes each
 * time Main runs, and lays out the node's fields in the graph editor. Main refreshes any connected
 * angles, then the target, then rotates. There is no space choice, because the three-argument
 * Rotate works in Self space.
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
    [Node.CreateNodeMenu("Flow/Actions/Transform/Transform Rotate (xAngle, yAngle, zAngle)")]
    public class TelraFen_TransformRotateNode_v3 : TelraFen_UpdatableNode
    {
        /// <summary>
        /// Never shows an inline field, so the target can only come from one linked port, and
        /// Override replaces any earlier link.
        /// </summary>
        [Node.Input(ShowBackingValue.Never, ConnectionType.Override, TypeConstraint.Strict)]
        public Transform transform;

        [Node.Input(ShowBackingValue.Unconnected, ConnectionType.Override, TypeConstraint.Strict)]
        public float xAngle;

        [Node.Input(ShowBackingValue.Unconnected, ConnectionType.Override, TypeConstraint.Strict)]
        public float yAngle;

        [Node.Input(ShowBackingValue.Unconnected, ConnectionType.Override, TypeConstraint.Strict)]
        public float zAngle;

        public override void Main()
        {
            // Local _Variables
            if (GetInputPort("xAngle").Connection != null) xAngle = GetInputValue("xAngle", 0f);
            // Unlinked angles keep whatever the field already holds, including a value stored by
            // an earlier connection.
            if (GetInputPort("yAngle").Connection != null) yAngle = GetInputValue("yAngle", 0f);
            if (GetInputPort("zAngle").Connection != null) zAngle = GetInputValue("zAngle", 0f);
            // Node _Functions
            // Ref : https://docs.unity3d.com/ScriptReference/Transform.Rotate.html
            // Func : Transform.Rotate(Single xAngle, Single yAngle, Single zAngle)
            if (GetInputPort("transform").Connection != null) transform = GetInputValue("transform", (Transform)null);
            // This adds to the current rotation instead of setting it; for example, xAngle 45
            // applied twice gives a 90 degree tilt about the local x axis.
            if (transform != null) transform.Rotate(xAngle, yAngle, zAngle);
        }
    }

    [XNodeEditor.NodeEditor.CustomNodeEditor(typeof(TelraFen_TransformRotateNode_v3))]
    public class TelraFen_TransformRotateNode_v3Editor : TelraFen_UpdatableNodeEditor
    {
        public override void OnBodyGUI()
        {
            // Call base GUI behavior
            base.OnBodyGUI();
            // Update pulls the node's current field values before drawing, and
            // ApplyModifiedProperties writes edits back. Without either step, the fields show
            // stale values or edits are lost.
            serializedObject.Update();
            // Editor GUI Fields
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("transform"));
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("xAngle"));
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("yAngle"));
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("zAngle"));
            serializedObject.ApplyModifiedProperties();
        }
    }
}
