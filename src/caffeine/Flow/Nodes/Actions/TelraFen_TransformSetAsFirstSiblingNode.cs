/*
 * Moves a connected Transform to the front of its parent's child order each time Main runs, and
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
    [Node.CreateNodeMenu("Flow/Actions/Transform/Transform SetAsFirstSibling ()")]
    public class TelraFen_TransformSetAsFirstSiblingNode : TelraFen_UpdatableNode
    {
        /// <summary>
        /// Filled only from a link; Never hides any inline field.
        /// </summary>
        [Node.Input(ShowBackingValue.Never, ConnectionType.Override, TypeConstraint.Strict)]
        public Transform transform;

        public override void Main()
        {
            // Node _Functions
            /* SetAsFirstSibling :: "base: Transform" */
            // Ref : https://docs.unity3d.com/ScriptReference/Transform.SetAsFirstSibling.html
            // Func : Transform.SetAsFirstSibling()
            if (GetInputPort("transform").Connection != null) transform = GetInputValue("transform", (Transform)null);
            // SetAsFirstSibling gives the Transform index 0 and shifts the siblings that were
            // ahead of it up by one. With no transform, nothing happens.
            if (transform != null) transform.SetAsFirstSibling();
        }
    }

    [XNodeEditor.NodeEditor.CustomNodeEditor(typeof(TelraFen_TransformSetAsFirstSiblingNode))]
    public class TelraFen_TransformSetAsFirstSiblingNodeEditor : TelraFen_UpdatableNodeEditor
    {
        public override void OnBodyGUI()
        {
            // Call base GUI behavior
            base.OnBodyGUI();
            // Update refreshes the serialized view before drawing, and ApplyModifiedProperties
            // commits any edits afterwards.
            serializedObject.Update();
            // Editor GUI Fields
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("transform"));
            serializedObject.ApplyModifiedProperties();
        }
    }
}
