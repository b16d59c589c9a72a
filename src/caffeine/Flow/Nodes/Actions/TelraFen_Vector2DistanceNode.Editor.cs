/*
 * Draws the distance node's body: the a and b inputs, then the float Value output; the names
 * passed to FindProperty must match the node's field names exactly.
 */
using UnityEngine;
using UnityEditor;
using XNode;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
    [NodeEditor.CustomNodeEditor(typeof(TelraFen_Vector2DistanceNode))]
    public class TelraFen_Vector2DistanceNodeEditor : TelraFen_NodeEditor
    {
        public override void OnBodyGUI()
        {
            serializedObject.Update();

			NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("a"), true);

			NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("b"), true);

			NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("Value"));

			serializedObject.ApplyModifiedProperties();
		}
	}
}
