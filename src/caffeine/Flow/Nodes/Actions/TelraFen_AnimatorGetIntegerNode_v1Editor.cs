/*
 * Draws the body of TelraFen_AnimatorGetIntegerNode_v1. After the base body, it refreshes the
 * serialized node, shows the animator, id and value fields in that order, and then writes back any
 * edits.
 */
using UnityEngine;
using UnityEditor;
using XNode;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
	[CustomNodeEditor(typeof(TelraFen_AnimatorGetIntegerNode_v1))]
	public class TelraFen_AnimatorGetIntegerNode_v1Editor : TelraFen_UpdatableNodeEditor
	{
		public override void OnBodyGUI()
		{
			base.OnBodyGUI();

			serializedObject.Update();

			NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("animator"), true);
			NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("id"), true);
			NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("value"), true);

			serializedObject.ApplyModifiedProperties();
		}
	}
}
