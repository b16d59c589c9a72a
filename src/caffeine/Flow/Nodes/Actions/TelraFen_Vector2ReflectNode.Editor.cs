/*
 * Draws the reflect node's body: the inDirection and inNormal inputs, then the Value output,
 * reading the node's fields before drawing and applying edits afterward.
 */
using UnityEngine;
using UnityEditor;
using XNode;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
    [NodeEditor.CustomNodeEditor(typeof(TelraFen_Vector2ReflectNode))]
    public class TelraFen_Vector2ReflectNodeEditor : TelraFen_NodeEditor
    {
        public override void OnBodyGUI()
        {
            serializedObject.Update();

			NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("inDirection"), true);

			NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("inNormal"), true);

			NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("Value"));

			serializedObject.ApplyModifiedProperties();
		}
	}
}
