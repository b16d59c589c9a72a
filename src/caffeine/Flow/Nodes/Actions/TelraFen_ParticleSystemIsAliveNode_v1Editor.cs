/*
 * Draws a TelraFen_ParticleSystemIsAliveNode_v1: the base updatable body first, then the
 * particlesystem input and the Value output, with edits applied back afterwards.
 */
using XNode;
using XNodeEditor;
using UnityEngine;

namespace Caffeine.Flow.Nodes.Actions {
	[CustomNodeEditor(typeof(TelraFen_ParticleSystemIsAliveNode_v1))]
	public class TelraFen_ParticleSystemIsAliveNode_v1Editor : TelraFen_UpdatableNodeEditor {
		public override void OnBodyGUI() {
			base.OnBodyGUI();
			serializedObject.Update();
			
						NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("particlesystem"), true);
			NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("Value"), true);
			
			serializedObject.ApplyModifiedProperties();
		}
	}
	
}
