/*
 * Shows the ProjectOnPlane node's two vector inputs and its result inside a serialized
 * Update/Apply pair, so edits to unconnected inputs are saved.
 */
using UnityEditor;
using UnityEngine;
using XNodeEditor;
using XNode;

namespace Caffeine.Flow.Nodes.Actions
{
    [CustomNodeEditor(typeof(TelraFen_Vector3ProjectOnPlaneNode))]
    public class TelraFen_Vector3ProjectOnPlaneNodeEditor : TelraFen_NodeEditor
    {
        public override void OnBodyGUI() {
            serializedObject.Update();
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("vector"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("planeNormal"), true);
            // The result field shows the value stored by the last Main call.
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("Value"), true);
            serializedObject.ApplyModifiedProperties();
        }
    }
}
