/*
 * Draws the TransformVector node's body: the base body, then the transform, vector and value
 * fields through the node's serialized object.
 */
using UnityEngine;
using UnityEditor;
using XNodeEditor;
using XNode;
using Caffeine.Flow.Nodes.Actions;

namespace Caffeine.Flow.Nodes.Actions
{
	[CustomNodeEditor(typeof(TelraFen_TransformTransformVectorNode))]
	public class TelraFen_TransformTransformVectorNodeEditor : TelraFen_UpdatableNodeEditor
	{
		public override void OnBodyGUI ()
		{
			base.OnBodyGUI();
			// Pull the node's current field values before drawing so the fields show them.
			serializedObject.Update();
			NodeEditorGUILayout.PropertyField (serializedObject.FindProperty ("transform"), true);
			NodeEditorGUILayout.PropertyField (serializedObject.FindProperty ("vector"), true);
			NodeEditorGUILayout.PropertyField (serializedObject.FindProperty ("value"), true);
			serializedObject.ApplyModifiedProperties();
		}
    }
}
