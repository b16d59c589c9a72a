/*
 * Draws a TelraFen_ParticleSystemAllocateCustomDataAttributeNode: the base updatable body first,
 * then the particlesystem port and the stream selector, with edits applied back at the end.
 */
using XNode;
using XNodeEditor;
using UnityEngine;

namespace Caffeine.Flow.Nodes.Actions {
	[CustomNodeEditor(typeof(TelraFen_ParticleSystemAllocateCustomDataAttributeNode))]
	public class TelraFen_ParticleSystemAllocateCustomDataAttributeNodeEditor : TelraFen_UpdatableNodeEditor {
		public override void OnBodyGUI() {
			base.OnBodyGUI();
			serializedObject.Update();
			
						NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("particlesystem"), true);
			NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("stream"), true);
			
			serializedObject.ApplyModifiedProperties();
		}
	}
	
}
