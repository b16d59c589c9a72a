/*
 * Draws the min node's body: the lhs and rhs inputs and then the Value output, calling Update
 * first so the fields show the node's current data.
 */
using UnityEngine;
using UnityEditor;
using XNode;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
    [NodeEditor.CustomNodeEditor(typeof(TelraFen_Vector2MinNode))]
    public class TelraFen_Vector2MinNodeEditor : TelraFen_NodeEditor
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
