/*
 * Advances a particle system by t seconds through ParticleSystem.Simulate with the time, children
 * and restart arguments. Unity's default is used for the fixed time step. Main refreshes connected
 * inputs first, then the system, and calls Simulate only when a system is present. The editor
 * draws the four fields between a serialized update and apply.
 */
using UnityEngine;
using XNode;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
    [CreateNodeMenu("Flow/Actions/ParticleSystem/ParticleSystem Simulate (t, withChildren, restart)")]
    public class TelraFen_ParticleSystemSimulateNode_v1 : TelraFen_UpdatableNode {

        [Input(backingValue = ShowBackingValue.Never, typeConstraint = TypeConstraint.Strict, connectionType = ConnectionType.Override)]
        public ParticleSystem particlesystem;
		/// <summary>
		/// Simulated time in seconds; t = 0.5 moves the system half a second forward per call.
		/// </summary>
		[Input(backingValue = ShowBackingValue.Unconnected, typeConstraint = TypeConstraint.Strict, connectionType = ConnectionType.Override)]
        public float t;
		[Input(backingValue = ShowBackingValue.Unconnected, typeConstraint = TypeConstraint.Strict, connectionType = ConnectionType.Override)]
        public bool withChildren;
		/// <summary>
		/// When true, the system restarts before advancing. Repeated calls with t = 0.5 then stay
		/// at the half-second point rather than accumulating.
		/// </summary>
		[Input(backingValue = ShowBackingValue.Unconnected, typeConstraint = TypeConstraint.Strict, connectionType = ConnectionType.Override)]
        public bool restart;

        public override void Main() {
            // Each connected port overwrites its field; unconnected ports keep their inspector
            // values.
            if (GetInputPort("t").Connection != null){
                t = GetInputValue<float>("t",0);
            }
            if (GetInputPort("withChildren").Connection != null){
                withChildren = GetInputValue<bool>("withChildren",false);
            }
            if (GetInputPort("restart").Connection != null){
                restart = GetInputValue<bool>("restart",false);
            }
            if (GetInputPort("particlesystem").Connection != null){
                particlesystem = GetInputValue<ParticleSystem>("particlesystem",null);
            }

            // A null system turns the call into a no-op.
            if (particlesystem != null)
                particlesystem.Simulate(t,withChildren,restart);
        }

    }


[CustomNodeEditor(typeof(TelraFen_ParticleSystemSimulateNode_v1))]
public class TelraFen_ParticleSystemSimulateNode_v1Editor : TelraFen_UpdatableNodeEditor{
    public override void OnBodyGUI(){
        base.OnBodyGUI();
        serializedObject.Update();
        NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("particlesystem"),true);
        NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("t"),true);
        NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("withChildren"),true);
        NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("restart"),true);
        serializedObject.ApplyModifiedProperties();
    }
}

}
