/*
 * Draws a TelraFen_ParticleSystemAllocateMeshIndexAttributeNode: the base updatable body first,
 * then the particlesystem input, between a serialized refresh and an apply.
 */
using XNode;
using XNodeEditor;
using UnityEngine;

namespace Caffeine.Flow.Nodes.Actions {
	[CustomNodeEditor(typeof(TelraFen_ParticleSystemAllocateMeshIndexAttributeNode))]
	public class TelraFen_ParticleSystemAllocateMeshIndexAttributeNodeEditor : TelraFen_UpdatableNodeEditor {
		public override void OnBodyGUI() {
			base.OnBodyGUI();
			serializedObject.Update();
			
						NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("particlesystem"), true);
			
			serializedObject.ApplyModifiedProperties();
		}
	}
	
}
