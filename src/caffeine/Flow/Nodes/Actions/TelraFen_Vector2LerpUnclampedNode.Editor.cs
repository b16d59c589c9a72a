/*
 * Draws the unclamped-lerp node's body: the a, b and t inputs followed by the Value output,
 * reading the node's fields first and saving edits at the end.
 */
using UnityEngine;
using UnityEditor;
using XNode;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
    [NodeEditor.CustomNodeEditor(typeof(TelraFen_Vector2LerpUnclampedNode))]
    public class TelraFen_Vector2LerpUnclampedNodeEditor : TelraFen_NodeEditor
    {
        public override void OnBodyGUI()
        {
            serializedObject.Update();

			NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("a"), true);

			NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("b"), true);

			NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("t"), true);

			NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("Value"));

			serializedObject.ApplyModifiedProperties();
		}
	}
}
