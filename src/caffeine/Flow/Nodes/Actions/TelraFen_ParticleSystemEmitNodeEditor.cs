/*
 * Draws a TelraFen_ParticleSystemEmitNode: the base updatable body first, then the particlesystem
 * and count inputs, with edits applied back to the node.
 */
using XNode;
using XNodeEditor;
using UnityEngine;

namespace Caffeine.Flow.Nodes.Actions {
	[CustomNodeEditor(typeof(TelraFen_ParticleSystemEmitNode))]
	public class TelraFen_ParticleSystemEmitNodeEditor : TelraFen_UpdatableNodeEditor {
		public override void OnBodyGUI() {
			base.OnBodyGUI();
			serializedObject.Update();
			
						NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("particlesystem"), true);
			NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("count"), true);
			
			serializedObject.ApplyModifiedProperties();
		}
	}
	
}
