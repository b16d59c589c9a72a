/*
 * Turns a connected Transform by an angle in degrees about an arbitrary axis, in local or world
 * space, each time Main runs, and lays out the node's fields in the graph editor. Main fetches any
 * linked axis and angle, then the target, then calls Rotate, so one call works only with values
 * read in that call.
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
    [Node.CreateNodeMenu("Flow/Actions/Transform/Transform Rotate (axis, angle, relativeTo)")]
    public class TelraFen_TransformRotateNode_v4 : TelraFen_UpdatableNode
    {
        [Node.Input(ShowBackingValue.Never, ConnectionType.Override, TypeConstraint.Strict)]
        public Transform transform;

        /// <summary>
        /// The direction of the rotation axis; a connected value replaces it and stays here after
        /// the link is removed.
        /// </summary>
        [Node.Input(ShowBackingValue.Unconnected, ConnectionType.Override, TypeConstraint.Strict)]
        public Vector3 axis;

        [Node.Input(ShowBackingValue.Unconnected, ConnectionType.Override, TypeConstraint.Strict)]
        public float angle;

        /// <summary>
        /// An editor-only choice: Self reads the axis in the Transform's local coordinates and
        /// World reads it in world coordinates.
        /// </summary>
        [NodeEnumAttribute]
        public Space relativeTo;

        public override void Main()
        {
            // Local _Variables
            if (GetInputPort("axis").Connection != null) axis = GetInputValue("axis", new Vector3());
            if (GetInputPort("angle").Connection != null) angle = GetInputValue("angle", 0f);
            // Node _Functions
            /* Rotate :: "base: Transform;axis: Vector3;angle: Single;relativeTo: Space = UnityEngine.Space.Self" */
            // Ref : https://docs.unity3d.com/560/Documentation/ScriptReference/Transform.Rotate.html
            // Func : Transform.Rotate(Vector3 axis, Single angle, Space relativeTo)
            if (GetInputPort("transform").Connection != null) transform = GetInputValue("transform", (Transform)null);
            // For example, axis (0,1,0), angle 90 and relativeTo World turn the object a quarter
            // turn about world up, on top of whatever rotation it already had. A null target skips
            // the call.
            if (transform != null) transform.Rotate(axis, angle, relativeTo);
        }
    }

    [XNodeEditor.NodeEditor.CustomNodeEditor(typeof(TelraFen_TransformRotateNode_v4))]
    public class TelraFen_TransformRotateNode_v4Editor : TelraFen_UpdatableNodeEditor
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
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("relativeTo"));
            serializedObject.ApplyModifiedProperties();
        }
    }
}
