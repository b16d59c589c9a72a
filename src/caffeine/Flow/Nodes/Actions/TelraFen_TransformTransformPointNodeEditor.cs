/*
 * Draws the TransformPoint node's body in the graph editor: the base body first, then the
 * transform, nPosition and value fields.
 */
using UnityEngine;
using UnityEditor;
using XNodeEditor;
using XNode;
using Caffeine.Flow.Nodes.Actions;

namespace Caffeine.Flow.Nodes.Actions
{
	[CustomNodeEditor(typeof(TelraFen_TransformTransformPointNode))]
	public class TelraFen_TransformTransformPointNodeEditor : TelraFen_UpdatableNodeEditor
	{
		public override void OnBodyGUI ()
		{
			base.OnBodyGUI();
			// Refresh from the node before drawing; each string must match a field name, or
			// FindProperty returns null.
			serializedObject.Update();
			NodeEditorGUILayout.PropertyField (serializedObject.FindProperty ("transform"), true);
			NodeEditorGUILayout.PropertyField (serializedObject.FindProperty ("nPosition"), true);
			NodeEditorGUILayout.PropertyField (serializedObject.FindProperty ("value"), true);
			serializedObject.ApplyModifiedProperties();
		}
    }
}
