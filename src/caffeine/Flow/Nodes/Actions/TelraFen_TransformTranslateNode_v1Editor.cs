/*
 * Draws the body of the translation-only node: the base body, then the transform and translation
 * fields, with edits applied back to the node.
 */
using UnityEngine;
using UnityEditor;
using XNodeEditor;
using XNode;
using Caffeine.Flow.Nodes.Actions;

namespace Caffeine.Flow.Nodes.Actions
{
	[CustomNodeEditor(typeof(TelraFen_TransformTranslateNode_v1))]
	public class TelraFen_TransformTranslateNode_v1Editor : TelraFen_UpdatableNodeEditor
	{
		public override void OnBodyGUI ()
		{
			base.OnBodyGUI();
			serializedObject.Update();
			NodeEditorGUILayout.PropertyField (serializedObject.FindProperty ("transform"), true);
			NodeEditorGUILayout.PropertyField (serializedObject.FindProperty ("translation"), true);
			serializedObject.ApplyModifiedProperties();
		}
    }
}
