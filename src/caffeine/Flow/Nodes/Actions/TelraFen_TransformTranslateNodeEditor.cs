/*
 * Draws the body of the translation, relativeTo node: the base body, then the transform,
 * translation and relativeTo fields, with edits written back to the node.
 */
using UnityEngine;
using UnityEditor;
using XNodeEditor;
using XNode;
using Caffeine.Flow.Nodes.Actions;

namespace Caffeine.Flow.Nodes.Actions
{
	[CustomNodeEditor(typeof(TelraFen_TransformTranslateNode))]
	public class TelraFen_TransformTranslateNodeEditor : TelraFen_UpdatableNodeEditor
	{
		public override void OnBodyGUI ()
		{
			base.OnBodyGUI();
			serializedObject.Update();
			NodeEditorGUILayout.PropertyField (serializedObject.FindProperty ("transform"), true);
			NodeEditorGUILayout.PropertyField (serializedObject.FindProperty ("translation"), true);
			// Names passed to FindProperty must match the node's field names exactly.
			NodeEditorGUILayout.PropertyField (serializedObject.FindProperty ("relativeTo"), true);
			serializedObject.ApplyModifiedProperties();
		}
    }
}
