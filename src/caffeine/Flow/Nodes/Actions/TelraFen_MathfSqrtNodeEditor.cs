/*
 * Draws the body of a TelraFen_MathfSqrtNode: it refreshes the serialized copy, shows the f input
 * and the Value output, and applies edits back.
 */
using XNode;
using XNodeEditor;
using UnityEngine;

namespace Caffeine.Flow.Nodes.Actions {
	[CustomNodeEditor(typeof(TelraFen_MathfSqrtNode))]
	public class TelraFen_MathfSqrtNodeEditor : TelraFen_NodeEditor {
		public override void OnBodyGUI() {
			serializedObject.Update();
			
						NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("f"), true);
			NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("Value"), true);
			
			serializedObject.ApplyModifiedProperties();
		}
	}
	
}
