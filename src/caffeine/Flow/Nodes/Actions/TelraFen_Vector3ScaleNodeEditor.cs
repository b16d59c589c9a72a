/*
 * Shows the Scale node's a, b and result fields; edits to unconnected inputs are written back by
 * ApplyModifiedProperties at the end.
 */
using UnityEditor;
using UnityEngine;
using XNodeEditor;
using XNode;

namespace Caffeine.Flow.Nodes.Actions
{
    [CustomNodeEditor(typeof(TelraFen_Vector3ScaleNode))]
    public class TelraFen_Vector3ScaleNodeEditor : TelraFen_NodeEditor
    {
        public override void OnBodyGUI() {
            serializedObject.Update();
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("a"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("b"), true);
            // The result shown is the product from the most recent Main call.
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("Value"), true);
            serializedObject.ApplyModifiedProperties();
        }
    }
}
