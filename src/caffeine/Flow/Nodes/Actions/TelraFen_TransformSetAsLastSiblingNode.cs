/*
 * Moves a connected Transform to the end of its parent's child order each time Main runs, and
 * draws its single port in the graph editor.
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
    [Node.CreateNodeMenu("Flow/Actions/Transform/Transform SetAsLastSibling ()")]
    public class TelraFen_TransformSetAsLastSiblingNode : TelraFen_UpdatableNode
    {
        /// <summary>
        /// Set only from the connected port; the editor never shows an inline field for it.
        /// </summary>
        [Node.Input(ShowBackingValue.Never, ConnectionType.Override, TypeConstraint.Strict)]
        public Transform transform;

        public override void Main()
        {
            // Node _Functions
            /* SetAsLastSibling :: "base: Transform" */
            // Ref : https://docs.unity3d.com/ScriptReference/Transform.SetAsLastSibling.html
            // Func : Transform.SetAsLastSibling()
            if (GetInputPort("transform").Connection != null) transform = GetInputValue("transform", (Transform)null);
            // Among four children, the moved one ends at index 3 and those that were after it
            // shift down by one. A null target is skipped.
            if (transform != null) transform.SetAsLastSibling();
        }
    }

    [XNodeEditor.NodeEditor.CustomNodeEditor(typeof(TelraFen_TransformSetAsLastSiblingNode))]
    public class TelraFen_TransformSetAsLastSiblingNodeEditor : TelraFen_UpdatableNodeEditor
    {
        public override void OnBodyGUI()
        {
            // Call base GUI behavior
            base.OnBodyGUI();
            // Refresh before drawing and apply afterwards, so the drawn port reflects and stores
            // the node's current state.
            serializedObject.Update();
            // Editor GUI Fields
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("transform"));
            serializedObject.ApplyModifiedProperties();
        }
    }
}
