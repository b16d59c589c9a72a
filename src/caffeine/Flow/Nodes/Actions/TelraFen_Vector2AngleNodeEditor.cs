/*
 * Draws the Vector2 angle node's body: the from, to and Value fields, with edits written back to
 * the node.
 */
using UnityEngine;
using UnityEditor;
using XNodeEditor;
using XNode;
using Caffeine.Flow.Nodes.Actions;

namespace Caffeine.Flow.Nodes.Actions
{
	[CustomNodeEditor(typeof(TelraFen_Vector2AngleNode))]
	public class TelraFen_Vector2AngleNodeEditor : TelraFen_NodeEditor
	{
		public override void OnBodyGUI ()
		{
			// There is no base.OnBodyGUI call here, so this method draws only these three fields.
			serializedObject.Update();
			NodeEditorGUILayout.PropertyField (serializedObject.FindProperty ("from"), true);
			NodeEditorGUILayout.PropertyField (serializedObject.FindProperty ("to"), true);
			NodeEditorGUILayout.PropertyField (serializedObject.FindProperty ("Value"), true);
			serializedObject.ApplyModifiedProperties();
		}
    }
}
