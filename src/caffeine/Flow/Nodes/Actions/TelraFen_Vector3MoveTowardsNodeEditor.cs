/*
 * Lays out the MoveTowards node body with its three inputs followed by the computed Value field.
 */
using UnityEditor;
using UnityEngine;
using XNodeEditor;
using XNode;

namespace Caffeine.Flow.Nodes.Actions
{
    [CustomNodeEditor(typeof(TelraFen_Vector3MoveTowardsNode))]
    public class TelraFen_Vector3MoveTowardsNodeEditor : TelraFen_NodeEditor
    {
        public override void OnBodyGUI() {
            // Refreshes the serialized copy first, so the fields show the values Main wrote when
            // it pulled from connected ports.
            serializedObject.Update();
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("current"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("target"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("maxDistanceDelta"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("Value"), true);
            serializedObject.ApplyModifiedProperties();
        }
    }
}
