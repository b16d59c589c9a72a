/*
 * Draws the Reflect node body as inDirection, inNormal, then the computed Value, synchronising the
 * serialized object before and after drawing.
 */
using UnityEditor;
using UnityEngine;
using XNodeEditor;
using XNode;

namespace Caffeine.Flow.Nodes.Actions
{
    [CustomNodeEditor(typeof(TelraFen_Vector3ReflectNode))]
    public class TelraFen_Vector3ReflectNodeEditor : TelraFen_NodeEditor
    {
        public override void OnBodyGUI() {
            serializedObject.Update();
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("inDirection"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("inNormal"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("Value"), true);
            // Skipping this would discard edits made to the backing input fields.
            serializedObject.ApplyModifiedProperties();
        }
    }
}
