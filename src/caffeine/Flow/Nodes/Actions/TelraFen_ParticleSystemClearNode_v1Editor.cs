/*
 * Draws a TelraFen_ParticleSystemClearNode_v1: the base updatable body first, then the
 * particlesystem input, between a serialized refresh and an apply.
 */
using XNode;
using XNodeEditor;
using UnityEngine;

namespace Caffeine.Flow.Nodes.Actions {
	[CustomNodeEditor(typeof(TelraFen_ParticleSystemClearNode_v1))]
	public class TelraFen_ParticleSystemClearNode_v1Editor : TelraFen_UpdatableNodeEditor {
		public override void OnBodyGUI() {
			base.OnBodyGUI();
			serializedObject.Update();
			
						NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("particlesystem"), true);
			
			serializedObject.ApplyModifiedProperties();
		}
	}
	
}
