/*
 * Draws the renderer, index and material inputs of the set-material node through serializedObject,
 * refreshing before drawing and applying edits afterwards.
 */
using UnityEditor;
using UnityEngine;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
    [CustomNodeEditor(typeof(TelraFen_SetMaterialNode))]
    public class TelraFen_SetMaterialNodeEditor : TelraFen_UpdatableNodeEditor
    {
        private TelraFen_SetMaterialNode _node;
        private TelraFen_SetMaterialNode Node => _node == null ? (_node = (TelraFen_SetMaterialNode)target) : _node;
        public override void OnBodyGUI()
        {
            // Update runs before the base body is drawn, so the fields below show the node's
            // current serialized state.
            serializedObject.Update();
            base.OnBodyGUI();
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("renderer"));
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("index"));
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("material"));
            serializedObject.ApplyModifiedProperties();
        }
    }
}
