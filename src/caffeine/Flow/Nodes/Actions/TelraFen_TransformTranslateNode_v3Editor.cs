/*
 * Draws the body of the x, y, z translation node: the base body, then the transform and the three
 * offsets, with edits written back to the node.
 */
using UnityEngine;
using UnityEditor;
using XNodeEditor;
using XNode;
using Caffeine.Flow.Nodes.Actions;

namespace Caffeine.Flow.Nodes.Actions
{
	[CustomNodeEditor(typeof(TelraFen_TransformTranslateNode_v3))]
	public class TelraFen_TransformTranslateNode_v3Editor : TelraFen_UpdatableNodeEditor
	{
		public override void OnBodyGUI ()
		{
			base.OnBodyGUI();
			// Each name given to FindProperty must match a field on the node.
			serializedObject.Update();
			NodeEditorGUILayout.PropertyField (serializedObject.FindProperty ("transform"), true);
			NodeEditorGUILayout.PropertyField (serializedObject.FindProperty ("x"), true);
			NodeEditorGUILayout.PropertyField (serializedObject.FindProperty ("y"), true);
			NodeEditorGUILayout.PropertyField (serializedObject.FindProperty ("z"), true);
			serializedObject.ApplyModifiedProperties();
		}
    }
}
