/*
 * Draws the lerp node's body: the endpoints a and b, the blend factor t, then the Value output,
 * with a serialized sync before and a write-back after.
 */
using UnityEngine;
using UnityEditor;
using XNode;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
    [NodeEditor.CustomNodeEditor(typeof(TelraFen_Vector2LerpNode))]
    public class TelraFen_Vector2LerpNodeEditor : TelraFen_NodeEditor
    {
        public override void OnBodyGUI()
        {
            serializedObject.Update();

			NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("a"), true);

			NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("b"), true);

			// t is stored as entered; any clamping happens only when the node computes.
			NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("t"), true);

			NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("Value"));

			serializedObject.ApplyModifiedProperties();
		}
	}
}
