/*
 * Renders the Project node's vector, onNormal and Value fields, wrapping them in Update and
 * ApplyModifiedProperties so the displayed values are current and edits persist.
 */
using UnityEditor;
using UnityEngine;
using XNodeEditor;
using XNode;

namespace Caffeine.Flow.Nodes.Actions
{
    [CustomNodeEditor(typeof(TelraFen_Vector3ProjectNode))]
    public class TelraFen_Vector3ProjectNodeEditor : TelraFen_NodeEditor
    {
        public override void OnBodyGUI() {
            serializedObject.Update();
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("vector"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("onNormal"), true);
            // Value is drawn too, so the last computed projection is visible on the node.
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("Value"), true);
            serializedObject.ApplyModifiedProperties();
        }
    }
}
