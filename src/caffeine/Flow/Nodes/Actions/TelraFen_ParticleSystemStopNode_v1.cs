/*
 * Stops a particle system, optionally together with its children, through ParticleSystem.Stop.
 * Unity's default stop behavior is used. Main copies connected inputs into the fields and skips
 * the call when no system is set. The editor draws both ports between a serialized update and
 * apply.
 */
using UnityEngine;
using XNode;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
    [CreateNodeMenu("Flow/Actions/ParticleSystem/ParticleSystem Stop (withChildren)")]
    public class TelraFen_ParticleSystemStopNode_v1 : TelraFen_UpdatableNode {

        [Input(backingValue = ShowBackingValue.Never, typeConstraint = TypeConstraint.Strict, connectionType = ConnectionType.Override)]
        public ParticleSystem particlesystem;
		/// <summary>
		/// When unconnected, the inspector value decides whether child systems are stopped as well.
		/// </summary>
		[Input(backingValue = ShowBackingValue.Unconnected, typeConstraint = TypeConstraint.Strict, connectionType = ConnectionType.Override)]
        public bool withChildren;

        public override void Main() {
            // A connected port overwrites the field before Stop is called.
            if (GetInputPort("withChildren").Connection != null){
                withChildren = GetInputValue<bool>("withChildren",false);
            }
            if (GetInputPort("particlesystem").Connection != null){
                particlesystem = GetInputValue<ParticleSystem>("particlesystem",null);
            }

            // Nothing happens when the system is null.
            if (particlesystem != null)
                particlesystem.Stop(withChildren);
        }

    }


[CustomNodeEditor(typeof(TelraFen_ParticleSystemStopNode_v1))]
public class TelraFen_ParticleSystemStopNode_v1Editor : TelraFen_UpdatableNodeEditor{
    public override void OnBodyGUI(){
        base.OnBodyGUI();
        serializedObject.Update();
        NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("particlesystem"),true);
        NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("withChildren"),true);
        serializedObject.ApplyModifiedProperties();
    }
}

}
