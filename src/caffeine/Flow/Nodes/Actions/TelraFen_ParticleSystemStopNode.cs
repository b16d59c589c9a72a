/*
 * Stops a particle system, optionally with its children, through ParticleSystem.Stop using a
 * chosen stop behavior. Main copies connected inputs into the fields and calls Stop only when a
 * system is set. stopBehavior has no port, so it always comes from the inspector. The editor draws
 * all three fields between a serialized update and apply.
 */
using UnityEngine;
using XNode;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
    [CreateNodeMenu("Flow/Actions/ParticleSystem/ParticleSystem Stop (withChildren, stopBehavior)")]
    public class TelraFen_ParticleSystemStopNode : TelraFen_UpdatableNode {

        [Input(backingValue = ShowBackingValue.Never, typeConstraint = TypeConstraint.Strict, connectionType = ConnectionType.Override)]
        public ParticleSystem particlesystem;
		[Input(backingValue = ShowBackingValue.Unconnected, typeConstraint = TypeConstraint.Strict, connectionType = ConnectionType.Override)]
        public bool withChildren;
		/// <summary>
		/// StopEmitting lets existing particles finish their lifetime, while StopEmittingAndClear
		/// removes them at once.
		/// </summary>
		[NodeEnum]
        public ParticleSystemStopBehavior stopBehavior;

        public override void Main() {
            // A connected port overwrites withChildren; otherwise the inspector value stands.
            if (GetInputPort("withChildren").Connection != null){
                withChildren = GetInputValue<bool>("withChildren",false);
            }
            if (GetInputPort("particlesystem").Connection != null){
                particlesystem = GetInputValue<ParticleSystem>("particlesystem",null);
            }

            // A null system makes the node a no-op.
            if (particlesystem != null)
                particlesystem.Stop(withChildren,stopBehavior);
        }

    }


[CustomNodeEditor(typeof(TelraFen_ParticleSystemStopNode))]
public class TelraFen_ParticleSystemStopNodeEditor : TelraFen_UpdatableNodeEditor{
    public override void OnBodyGUI(){
        base.OnBodyGUI();
        serializedObject.Update();
        NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("particlesystem"),true);
        NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("withChildren"),true);
        NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("stopBehavior"),true);
        serializedObject.ApplyModifiedProperties();
    }
}

}
