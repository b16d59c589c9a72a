/*
 * Draws a TelraFen_ParticleSystemClearNode: the base updatable body first, then the particlesystem
 * and withChildren inputs, with edits applied back to the node.
 */
using XNode;
using XNodeEditor;
using UnityEngine;

namespace Caffeine.Flow.Nodes.Actions {
	[CustomNodeEditor(typeof(TelraFen_ParticleSystemClearNode))]
	public class TelraFen_ParticleSystemClearNodeEditor : TelraFen_UpdatableNodeEditor {
		public override void OnBodyGUI() {
			base.OnBodyGUI();
			serializedObject.Update();
			
						NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("particlesystem"), true);
			NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("withChildren"), true);
			
			serializedObject.ApplyModifiedProperties();
		}
	}
	
}
