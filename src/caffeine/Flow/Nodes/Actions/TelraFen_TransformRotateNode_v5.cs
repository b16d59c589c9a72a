/*
 * Turns a connected Transform by an angle in degrees about an axis given in its own local space
 * each time Main runs, and lays out the node's fields in the graph editor. Linked inputs are read
 * first, then the target, then Rotate is applied.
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
    [Node.CreateNodeMenu("Flow/Actions/Transform/Transform Rotate (axis, angle)")]
    public class TelraFen_TransformRotateNode_v5 : TelraFen_UpdatableNode
    {
        /// <summary>
        /// No inline field is shown, so the target comes only from its single allowed link.
        /// </summary>
        [Node.Input(ShowBackingValue.Never, ConnectionType.Override, TypeConstraint.Strict)]
        public Transform transform;

        [Node.Input(ShowBackingValue.Unconnected, ConnectionType.Override, TypeConstraint.Strict)]
        public Vector3 axis;

        [Node.Input(ShowBackingValue.Unconnected, ConnectionType.Override, TypeConstraint.Strict)]
        public float angle;

        public override void Main()
        {
            // Local _Variables
            if (GetInputPort("axis").Connection != null) axis = GetInputValue("axis", new Vector3());
            // Linked values overwrite the stored fields, while unlinked ones keep their last
            // value.
            if (GetInputPort("angle").Connection != null) angle = GetInputValue("angle", 0f);
            // Node _Functions
            /* Rotate :: "base: Transform;axis: Vector3;angle: Single" */
            //https://docs.unity3d.com/560/Documentation/ScriptReference/Transform.Rotate.html
            // Func : Transform.Rotate(Vector3 axis, Single angle)
            if (GetInputPort("transform").Connection != null) transform = GetInputValue("transform", (Transform)null);
            // The two-argument Rotate treats the axis as local. With axis (1,0,0) and angle 10,
            // each call tilts the object another 10 degrees about its own x axis.
            if (transform != null) transform.Rotate(axis, angle);
        }
    }

    [XNodeEditor.NodeEditor.CustomNodeEditor(typeof(TelraFen_TransformRotateNode_v5))]
    public class TelraFen_TransformRotateNode_v5Editor : TelraFen_UpdatableNodeEditor
    {
        public override void OnBodyGUI()
        {
            // Call base GUI behavior
            base.OnBodyGUI();
            serializedObject.Update();
            // Editor GUI Fields
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("transform"));
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("axis"));
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("angle"));
            serializedObject.ApplyModifiedProperties();
        }
    }
}
