/*
 * Draws the move-towards node's body: the current, target and maxDistanceDelta inputs, then the
 * Value output, with a serialized sync before and a write-back after.
 */
using UnityEngine;
using UnityEditor;
using XNode;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
    [NodeEditor.CustomNodeEditor(typeof(TelraFen_Vector2MoveTowardsNode))]
    public class TelraFen_Vector2MoveTowardsNodeEditor : TelraFen_NodeEditor
    {
        public override void OnBodyGUI()
        {
            serializedObject.Update();

			NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("current"), true);
			NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("target"), true);
			NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("maxDistanceDelta"), true);

			NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("Value"));

			serializedObject.ApplyModifiedProperties();
		}
	}
}
