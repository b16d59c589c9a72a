/*
 * Draws the distance node in the graph editor. The Update before drawing and the
 * ApplyModifiedProperties after keep the displayed fields and the node's stored a, b and Value in
 * step.
 */
using UnityEditor;
using UnityEngine;
using XNode;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
    [CustomNodeEditor(typeof(TelraFen_Vector4DistanceNode))]
    public class TelraFen_Vector4DistanceNodeEditor : TelraFen_NodeEditor
    {
        public override void OnBodyGUI()
        {
            serializedObject.Update();
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("a"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("b"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("Value"), true);
            serializedObject.ApplyModifiedProperties();
        }
    }
}
