/*
 * Lays out the RotateTowards node body with its four inputs in call order, then the computed
 * Value, between Update and ApplyModifiedProperties.
 */
using UnityEditor;
using UnityEngine;
using XNodeEditor;
using XNode;

namespace Caffeine.Flow.Nodes.Actions
{
    [CustomNodeEditor(typeof(TelraFen_Vector3RotateTowardsNode))]
    public class TelraFen_Vector3RotateTowardsNodeEditor : TelraFen_NodeEditor
    {
        public override void OnBodyGUI() {
            // Update pulls in values Main wrote into fields from connected ports, so the drawn
            // numbers match the last evaluation.
            serializedObject.Update();
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("current"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("target"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("maxRadiansDelta"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("maxMagnitudeDelta"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("Value"), true);
            serializedObject.ApplyModifiedProperties();
        }
    }
}
