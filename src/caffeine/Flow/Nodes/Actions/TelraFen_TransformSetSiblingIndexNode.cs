/*
 * Moves a connected Transform to a given position in its parent's child order each time Main runs,
 * and lays out the node's fields in the graph editor. The index is read from its link if one
 * exists, then the target, then the move is made.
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
    [Node.CreateNodeMenu("Flow/Actions/Transform/Transform SetSiblingIndex (index)")]
    public class TelraFen_TransformSetSiblingIndexNode : TelraFen_UpdatableNode
    {
        [Node.Input(ShowBackingValue.Never, ConnectionType.Override, TypeConstraint.Strict)]
        public Transform transform;

        /// <summary>
        /// A zero-based slot among the siblings. While unlinked the inline value is used, and a
        /// linked value stays here after the link is removed.
        /// </summary>
        [Node.Input(ShowBackingValue.Unconnected, ConnectionType.Override, TypeConstraint.Strict)]
        public int index;

        public override void Main()
        {
            // Local _Variables
            if (GetInputPort("index").Connection != null) index = GetInputValue("index", 0);
            // Node _Functions
            /* SetSiblingIndex :: "base: Transform;index: Int32" */
            // Ref : https://docs.unity3d.com/ScriptReference/Transform.SetSiblingIndex.html
            // Func : Transform.SetSiblingIndex(Int32 index)
            if (GetInputPort("transform").Connection != null) transform = GetInputValue("transform", (Transform)null);
            // With children A, B, C and index 0 applied to C, the order becomes C, A, B. A missing
            // target means no move.
            if (transform != null) transform.SetSiblingIndex(index);
        }
    }

    [XNodeEditor.NodeEditor.CustomNodeEditor(typeof(TelraFen_TransformSetSiblingIndexNode))]
    public class TelraFen_TransformSetSiblingIndexNodeEditor : TelraFen_UpdatableNodeEditor
    {
        public override void OnBodyGUI()
        {
            // Call base GUI behavior
            base.OnBodyGUI();
            serializedObject.Update();
            // Editor GUI Fields
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("transform"));
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("index"));
            serializedObject.ApplyModifiedProperties();
        }
    }
}
