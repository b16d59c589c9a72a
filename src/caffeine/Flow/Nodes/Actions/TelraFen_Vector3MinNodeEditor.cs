/*
 * Draws the Min node's body as the lhs, rhs and result fields in that order.
 */
using UnityEditor;
using UnityEngine;
using XNodeEditor;
using XNode;

namespace Caffeine.Flow.Nodes.Actions
{
    [CustomNodeEditor(typeof(TelraFen_Vector3MinNode))]
    public class TelraFen_Vector3MinNodeEditor : TelraFen_NodeEditor
    {
        public override void OnBodyGUI() {
            serializedObject.Update();
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("lhs"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("rhs"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("Value"), true);
            // Writes inspector edits back to the node; without it, changes to the unconnected
            // inputs would be lost.
            serializedObject.ApplyModifiedProperties();
        }
    }
}
