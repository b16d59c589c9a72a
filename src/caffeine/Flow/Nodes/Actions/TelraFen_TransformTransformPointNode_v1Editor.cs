/*
 * Draws the body of the x, y, z TransformPoint node: the base body, then the transform, the three
 * coordinates and the value result.
 */
using UnityEngine;
using UnityEditor;
using XNodeEditor;
using XNode;
using Caffeine.Flow.Nodes.Actions;

namespace Caffeine.Flow.Nodes.Actions
{
	[CustomNodeEditor(typeof(TelraFen_TransformTransformPointNode_v1))]
	public class TelraFen_TransformTransformPointNode_v1Editor : TelraFen_UpdatableNodeEditor
	{
		public override void OnBodyGUI ()
		{
			base.OnBodyGUI();
			serializedObject.Update();
			NodeEditorGUILayout.PropertyField (serializedObject.FindProperty ("transform"), true);
			NodeEditorGUILayout.PropertyField (serializedObject.FindProperty ("x"), true);
			NodeEditorGUILayout.PropertyField (serializedObject.FindProperty ("y"), true);
			NodeEditorGUILayout.PropertyField (serializedObject.FindProperty ("z"), true);
			NodeEditorGUILayout.PropertyField (serializedObject.FindProperty ("value"), true);
			// Writes edits made in these fields back to the node; without this, typed coordinates
			// would not reach it.
			serializedObject.ApplyModifiedProperties();
		}
    }
}
