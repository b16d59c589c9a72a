/*
 * Advances a particle system by t seconds through ParticleSystem.Simulate, using Unity's defaults
 * for every other argument. Main copies connected inputs into the fields and simulates only when a
 * system is set. The editor draws the system port and the time field.
 */
using UnityEngine;
using XNode;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
    [CreateNodeMenu("Flow/Actions/ParticleSystem/ParticleSystem Simulate (t)")]
    public class TelraFen_ParticleSystemSimulateNode_v3 : TelraFen_UpdatableNode {

        [Input(backingValue = ShowBackingValue.Never, typeConstraint = TypeConstraint.Strict, connectionType = ConnectionType.Override)]
        public ParticleSystem particlesystem;
		/// <summary>
		/// Seconds to advance; t = 1 moves the system one second forward on each call.
		/// </summary>
		[Input(backingValue = ShowBackingValue.Unconnected, typeConstraint = TypeConstraint.Strict, connectionType = ConnectionType.Override)]
        public float t;

        public override void Main() {
            if (GetInputPort("t").Connection != null){
                t = GetInputValue<float>("t",0);
            }
            if (GetInputPort("particlesystem").Connection != null){
                particlesystem = GetInputValue<ParticleSystem>("particlesystem",null);
            }

            // With no system, the node does nothing.
            if (particlesystem != null)
                particlesystem.Simulate(t);
        }

    }


[CustomNodeEditor(typeof(TelraFen_ParticleSystemSimulateNode_v3))]
public class TelraFen_ParticleSystemSimulateNode_v3Editor : TelraFen_UpdatableNodeEditor{
    public override void OnBodyGUI(){
        base.OnBodyGUI();
        serializedObject.Update();
        NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("particlesystem"),true);
        NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("t"),true);
        serializedObject.ApplyModifiedProperties();
    }
}

}
