/*
 * Advances a particle system by t seconds through ParticleSystem.Simulate, with all four of
 * Simulate's arguments exposed as ports. Main first refreshes each connected scalar input and then
 * the system. Each argument is therefore the connected value or the inspector value at the moment
 * of the call. Simulate runs only when a system is present. The editor draws the five fields in
 * the order of Simulate's arguments.
 */
using UnityEngine;
using XNode;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
    [CreateNodeMenu("Flow/Actions/ParticleSystem/ParticleSystem Simulate (t, withChildren, restart, fixedTimeStep)")]
    public class TelraFen_ParticleSystemSimulateNode : TelraFen_UpdatableNode {

        [Input(backingValue = ShowBackingValue.Never, typeConstraint = TypeConstraint.Strict, connectionType = ConnectionType.Override)]
        public ParticleSystem particlesystem;
		/// <summary>
		/// Simulated time in seconds; for example, t = 2 advances the system by two seconds in a
		/// single call.
		/// </summary>
		[Input(backingValue = ShowBackingValue.Unconnected, typeConstraint = TypeConstraint.Strict, connectionType = ConnectionType.Override)]
        public float t;
		[Input(backingValue = ShowBackingValue.Unconnected, typeConstraint = TypeConstraint.Strict, connectionType = ConnectionType.Override)]
        public bool withChildren;
		/// <summary>
		/// When true, the system is reset before advancing. Two calls with t = 2 then both end at
		/// the two-second point instead of adding up to four seconds.
		/// </summary>
		[Input(backingValue = ShowBackingValue.Unconnected, typeConstraint = TypeConstraint.Strict, connectionType = ConnectionType.Override)]
        public bool restart;
		/// <summary>
		/// When true, the simulation updates at the project's fixed time step interval instead of
		/// as one step of length t.
		/// </summary>
		[Input(backingValue = ShowBackingValue.Unconnected, typeConstraint = TypeConstraint.Strict, connectionType = ConnectionType.Override)]
        public bool fixedTimeStep;

        public override void Main() {
            // A connected port overwrites its field; an unconnected port keeps the inspector
            // value.
            if (GetInputPort("t").Connection != null){
                t = GetInputValue<float>("t",0);
            }
            if (GetInputPort("withChildren").Connection != null){
                withChildren = GetInputValue<bool>("withChildren",false);
            }
            if (GetInputPort("restart").Connection != null){
                restart = GetInputValue<bool>("restart",false);
            }
            if (GetInputPort("fixedTimeStep").Connection != null){
                fixedTimeStep = GetInputValue<bool>("fixedTimeStep",false);
            }
            if (GetInputPort("particlesystem").Connection != null){
                particlesystem = GetInputValue<ParticleSystem>("particlesystem",null);
            }

            // With no system, the inputs are still read, but nothing is simulated.
            if (particlesystem != null)
                particlesystem.Simulate(t,withChildren,restart,fixedTimeStep);
        }

    }


[CustomNodeEditor(typeof(TelraFen_ParticleSystemSimulateNode))]
public class TelraFen_ParticleSystemSimulateNodeEditor : TelraFen_UpdatableNodeEditor{
    public override void OnBodyGUI(){
        base.OnBodyGUI();
        serializedObject.Update();
        NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("particlesystem"),true);
        NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("t"),true);
        NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("withChildren"),true);
        NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("restart"),true);
        NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("fixedTimeStep"),true);
        // Writes inspector edits back to the node so they are saved.
        serializedObject.ApplyModifiedProperties();
    }
}

}
