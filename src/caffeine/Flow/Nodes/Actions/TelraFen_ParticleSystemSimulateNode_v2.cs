/*
 * Advances a particle system, and optionally its children, by t seconds through
 * ParticleSystem.Simulate. Restart and fixed time step are left at Unity's defaults. Main copies
 * connected inputs into the fields and calls Simulate only when a system is set. The editor draws
 * the three fields between a serialized update and apply.
 */
using UnityEngine;
using XNode;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
    [CreateNodeMenu("Flow/Actions/ParticleSystem/ParticleSystem Simulate (t, withChildren)")]
    public class TelraFen_ParticleSystemSimulateNode_v2 : TelraFen_UpdatableNode {

        [Input(backingValue = ShowBackingValue.Never, typeConstraint = TypeConstraint.Strict, connectionType = ConnectionType.Override)]
        public ParticleSystem particlesystem;
		/// <summary>
		/// Simulated time in seconds; with restart left at its default, repeated calls keep
		/// advancing the system.
		/// </summary>
		[Input(backingValue = ShowBackingValue.Unconnected, typeConstraint = TypeConstraint.Strict, connectionType = ConnectionType.Override)]
        public float t;
		[Input(backingValue = ShowBackingValue.Unconnected, typeConstraint = TypeConstraint.Strict, connectionType = ConnectionType.Override)]
        public bool withChildren;

        public override void Main() {
            // A connected port overwrites the field; otherwise the inspector value is used.
            if (GetInputPort("t").Connection != null){
                t = GetInputValue<float>("t",0);
            }
            if (GetInputPort("withChildren").Connection != null){
                withChildren = GetInputValue<bool>("withChildren",false);
            }
            if (GetInputPort("particlesystem").Connection != null){
                particlesystem = GetInputValue<ParticleSystem>("particlesystem",null);
            }

            // A null system means nothing is simulated.
            if (particlesystem != null)
                particlesystem.Simulate(t,withChildren);
        }

    }


[CustomNodeEditor(typeof(TelraFen_ParticleSystemSimulateNode_v2))]
public class TelraFen_ParticleSystemSimulateNode_v2Editor : TelraFen_UpdatableNodeEditor{
    public override void OnBodyGUI(){
        base.OnBodyGUI();
        serializedObject.Update();
        NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("particlesystem"),true);
        NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("t"),true);
        NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("withChildren"),true);
        serializedObject.ApplyModifiedProperties();
    }
}

}
