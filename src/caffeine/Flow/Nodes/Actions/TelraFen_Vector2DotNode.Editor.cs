/*
 * Draws the dot-product node's body: the lhs and rhs inputs, then the float output, syncing the
 * serialized node before drawing and applying edits after.
 */
using UnityEngine;
using UnityEditor;
using XNode;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
    [NodeEditor.CustomNodeEditor(typeof(TelraFen_Vector2DotNode))]
    public class TelraFen_Vector2DotNodeEditor : TelraFen_NodeEditor
    {
        public override void OnBodyGUI()
        {
            serializedObject.Update();

			NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("lhs"), true);

			NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("rhs"), true);

			NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("Value"));

			serializedObject.ApplyModifiedProperties();
		}
	}
}
