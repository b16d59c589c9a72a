/*
 * Draws the clamp-magnitude node's body: the vector and maxLength inputs, then the Value output,
 * between a pull of current field values and a write-back of edits.
 */
using UnityEngine;
using UnityEditor;
using XNode;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
    [NodeEditor.CustomNodeEditor(typeof(TelraFen_Vector2ClampMagnitudeNode))]
    public class TelraFen_Vector2ClampMagnitudeNodeEditor : TelraFen_NodeEditor
    {
        public override void OnBodyGUI()
        {
            serializedObject.Update();

			NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("vector"), true);

			NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("maxLength"), true);

			NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("Value"));

			// Without this step, edits made in the fields above are discarded.
			serializedObject.ApplyModifiedProperties();
		}
	}
}
