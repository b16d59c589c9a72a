/*
 * Draws the SignedAngle node body with the from, to and axis inputs followed by the float result,
 * keeping the serialized object in sync around the drawing.
 */
using UnityEditor;
using UnityEngine;
using XNodeEditor;
using XNode;

namespace Caffeine.Flow.Nodes.Actions
{
    [CustomNodeEditor(typeof(TelraFen_Vector3SignedAngleNode))]
    public class TelraFen_Vector3SignedAngleNodeEditor : TelraFen_NodeEditor
    {
        public override void OnBodyGUI() {
            serializedObject.Update();
            // FindProperty looks fields up by these exact names, so renaming a node field means
            // changing the string here too.
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("from"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("to"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("axis"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("Value"), true);
            serializedObject.ApplyModifiedProperties();
        }
    }
}
