/*
 * Draws the cursor settings node by showing the shared updatable-node body first, then the lock
 * mode and visibility fields, between a refresh and a write-back of the serialized object.
 */
namespace Caffeine.Flow.Nodes.Actions
{
    using Flow;
    using UnityEditor;
    using UnityEngine;
    using XNode;
    using XNodeEditor;

    [XNodeEditor.NodeEditor.CustomNodeEditor(typeof(TelraFen_CursorSettingsNode))]
    public class TelraFen_CursorSettingsNodeEditor : TelraFen_UpdatableNodeEditor
    {
        public override void OnBodyGUI()
        {
            serializedObject.Update();
            base.OnBodyGUI();
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("lockMode"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("visible"), true);
            
            serializedObject.ApplyModifiedProperties();
        }
    }
}
