/*
 * Draws the body of the x, y, z, relativeTo translation node: the base body, then the transform,
 * the three offsets and the relativeTo choice, with edits written back to the node.
 */
using UnityEngine;
using UnityEditor;
using XNodeEditor;
using XNode;
using Caffeine.Flow.Nodes.Actions;

namespace Caffeine.Flow.Nodes.Actions
{
	[CustomNodeEditor(typeof(TelraFen_TransformTranslateNode_v2))]
	public class TelraFen_TransformTranslateNode_v2Editor : TelraFen_UpdatableNodeEditor
	{
		public override void OnBodyGUI ()
		{
			base.OnBodyGUI();
			// Update first so the fields show the node's current values.
			serializedObject.Update();
			NodeEditorGUILayout.PropertyField (serializedObject.FindProperty ("transform"), true);
			NodeEditorGUILayout.PropertyField (serializedObject.FindProperty ("x"), true);
			NodeEditorGUILayout.PropertyField (serializedObject.FindProperty ("y"), true);
			NodeEditorGUILayout.PropertyField (serializedObject.FindProperty ("z"), true);
			NodeEditorGUILayout.PropertyField (serializedObject.FindProperty ("relativeTo"), true);
			serializedObject.ApplyModifiedProperties();
		}
    }
}
