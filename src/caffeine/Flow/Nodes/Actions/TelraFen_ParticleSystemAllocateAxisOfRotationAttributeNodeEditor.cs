/*
 * Draws a TelraFen_ParticleSystemAllocateAxisOfRotationAttributeNode: the base updatable body
 * comes first, then the particlesystem input, between a serialized refresh and an apply.
 */
using XNode;
using XNodeEditor;
using UnityEngine;

namespace Caffeine.Flow.Nodes.Actions {
	[CustomNodeEditor(typeof(TelraFen_ParticleSystemAllocateAxisOfRotationAttributeNode))]
	public class TelraFen_ParticleSystemAllocateAxisOfRotationAttributeNodeEditor : TelraFen_UpdatableNodeEditor {
		public override void OnBodyGUI() {
			base.OnBodyGUI();
			serializedObject.Update();
			
						NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("particlesystem"), true);
			
			serializedObject.ApplyModifiedProperties();
		}
	}
	
}
