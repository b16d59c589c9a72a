/*
 * Draws the body of a TelraFen_MathfSinNode: it refreshes the serialized copy, shows the f input
 * and then the Value output, and applies edits back to the node.
 */
using XNode;
using XNodeEditor;
using UnityEngine;

namespace Caffeine.Flow.Nodes.Actions {
	[CustomNodeEditor(typeof(TelraFen_MathfSinNode))]
	public class TelraFen_MathfSinNodeEditor : TelraFen_NodeEditor {
		public override void OnBodyGUI() {
			serializedObject.Update();
			
						NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("f"), true);
			NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("Value"), true);
			
			serializedObject.ApplyModifiedProperties();
		}
	}
	
}
