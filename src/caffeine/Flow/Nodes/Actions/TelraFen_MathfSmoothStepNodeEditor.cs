/*
 * Draws the body of a TelraFen_MathfSmoothStepNode: it pulls the current serialized values, shows
 * the from, to and t inputs and then the Value output in that order, and applies any edits back to
 * the node.
 */
using XNode;
using XNodeEditor;
using UnityEngine;

namespace Caffeine.Flow.Nodes.Actions {
	[CustomNodeEditor(typeof(TelraFen_MathfSmoothStepNode))]
	public class TelraFen_MathfSmoothStepNodeEditor : TelraFen_NodeEditor {
		public override void OnBodyGUI() {
			serializedObject.Update();
			
						NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("from"), true);
			NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("to"), true);
			NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("t"), true);
			NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("Value"), true);
			
			serializedObject.ApplyModifiedProperties();
		}
	}
	
}
