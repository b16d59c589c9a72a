/*
 * Draws the body of the x, y, z TransformVector node: the base body, then the transform, the three
 * coordinates and the value output.
 */
using UnityEngine;
using UnityEditor;
using XNodeEditor;
using XNode;
using Caffeine.Flow.Nodes.Actions;

namespace Caffeine.Flow.Nodes.Actions
{
	[CustomNodeEditor(typeof(TelraFen_TransformTransformVectorNode_v1))]
	public class TelraFen_TransformTransformVectorNode_v1Editor : TelraFen_UpdatableNodeEditor
	{
		public override void OnBodyGUI ()
		{
			base.OnBodyGUI();
			// Update before drawing and ApplyModifiedProperties after keep the node and the fields
			// in step.
			serializedObject.Update();
			NodeEditorGUILayout.PropertyField (serializedObject.FindProperty ("transform"), true);
			NodeEditorGUILayout.PropertyField (serializedObject.FindProperty ("x"), true);
			NodeEditorGUILayout.PropertyField (serializedObject.FindProperty ("y"), true);
			NodeEditorGUILayout.PropertyField (serializedObject.FindProperty ("z"), true);
			NodeEditorGUILayout.PropertyField (serializedObject.FindProperty ("value"), true);
			serializedObject.ApplyModifiedProperties();
		}
    }
}
