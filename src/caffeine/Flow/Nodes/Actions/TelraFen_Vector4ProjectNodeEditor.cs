/*
 * Draws the projection node's a and b inputs and its Value output. Stored input values show only
 * while a port is unconnected.
 */
using UnityEditor;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions {
    [CustomNodeEditor(typeof(TelraFen_Vector4ProjectNode))]
    public class TelraFen_Vector4ProjectNodeEditor : TelraFen_NodeEditor {
        public override void OnBodyGUI() {
            serializedObject.Update();
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("a"));
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("b"));
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("Value"));
            serializedObject.ApplyModifiedProperties();
        }
    }
}
