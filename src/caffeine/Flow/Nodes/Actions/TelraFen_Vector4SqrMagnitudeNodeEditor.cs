/*
 * Draws the squared-magnitude node's a input and its float Value output, synced through
 * serializedObject so edits are written back.
 */
using UnityEditor;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions {
    [CustomNodeEditor(typeof(TelraFen_Vector4SqrMagnitudeNode))]
    public class TelraFen_Vector4SqrMagnitudeNodeEditor : TelraFen_NodeEditor {
        public override void OnBodyGUI() {
            serializedObject.Update();
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("a"));
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("Value"));
            serializedObject.ApplyModifiedProperties();
        }
    }
}
