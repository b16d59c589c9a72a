/*
 * Fires one entry of a particle system's sub emitters module through
 * ParticleSystem.TriggerSubEmitter. The index comes from a connection or from the inspector. Main
 * refreshes connected inputs first and triggers only when a system is set. The editor draws the
 * system port and the index field.
 */
using UnityEngine;
using XNode;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
    [CreateNodeMenu("Flow/Actions/ParticleSystem/ParticleSystem TriggerSubEmitter (subEmitterIndex)")]
    public class TelraFen_ParticleSystemTriggerSubEmitterNode : TelraFen_UpdatableNode {

        [Input(backingValue = ShowBackingValue.Never, typeConstraint = TypeConstraint.Strict, connectionType = ConnectionType.Override)]
        public ParticleSystem particlesystem;
		/// <summary>
		/// Zero-based position in the sub emitters list; 0 fires the first entry.
		/// </summary>
		[Input(backingValue = ShowBackingValue.Unconnected, typeConstraint = TypeConstraint.Strict, connectionType = ConnectionType.Override)]
        public int subEmitterIndex;

        public override void Main() {
            // A connected port overwrites the index; otherwise the inspector value is used.
            if (GetInputPort("subEmitterIndex").Connection != null){
                subEmitterIndex = GetInputValue<int>("subEmitterIndex",0);
            }
            if (GetInputPort("particlesystem").Connection != null){
                particlesystem = GetInputValue<ParticleSystem>("particlesystem",null);
            }

            // With no system, the node does nothing.
            if (particlesystem != null)
                particlesystem.TriggerSubEmitter(subEmitterIndex);
        }

    }


[CustomNodeEditor(typeof(TelraFen_ParticleSystemTriggerSubEmitterNode))]
public class TelraFen_ParticleSystemTriggerSubEmitterNodeEditor : TelraFen_UpdatableNodeEditor{
    public override void OnBodyGUI(){
        base.OnBodyGUI();
        serializedObject.Update();
        NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("particlesystem"),true);
        NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("subEmitterIndex"),true);
        serializedObject.ApplyModifiedProperties();
    }
}

}
