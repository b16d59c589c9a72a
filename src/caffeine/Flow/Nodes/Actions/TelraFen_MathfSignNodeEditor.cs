/*
 * Draws the body of a TelraFen_MathfSignNode in the graph editor: it refreshes the serialized
 * copy, shows the f input and the Value output, and then writes any edits back.
 */
using XNode;
using XNodeEditor;
using UnityEngine;

namespace Caffeine.Flow.Nodes.Actions {
	[CustomNodeEditor(typeof(TelraFen_MathfSignNode))]
	public class TelraFen_MathfSignNodeEditor : TelraFen_NodeEditor {
		public override void OnBodyGUI() {
			serializedObject.Update();
			
						NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("f"), true);
			NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("Value"), true);
			
			serializedObject.ApplyModifiedProperties();
		}
	}
	
}
