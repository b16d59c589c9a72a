/*
 * Plays a particle system with Play's default arguments when the flow runs this node. Main copies
 * a connected system into the field and skips the call when the system is null. The editor draws
 * the single port between a serialized update and apply.
 */
using UnityEngine;
using XNode;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
    [CreateNodeMenu("Flow/Actions/ParticleSystem/ParticleSystem Play ()")]
    public class TelraFen_ParticleSystemPlayNode_v1 : TelraFen_UpdatableNode {

        [Input(backingValue = ShowBackingValue.Never, typeConstraint = TypeConstraint.Strict, connectionType = ConnectionType.Override)]
        public ParticleSystem particlesystem;

        public override void Main() {
            // A system pulled from a connection is written into the field, so it is still there
            // after this call.
            if (GetInputPort("particlesystem").Connection != null){
                particlesystem = GetInputValue<ParticleSystem>("particlesystem",null);
            }

            // A null system makes the node a no-op.
            if (particlesystem != null)
                particlesystem.Play();
        }

    }


[CustomNodeEditor(typeof(TelraFen_ParticleSystemPlayNode_v1))]
public class TelraFen_ParticleSystemPlayNode_v1Editor : TelraFen_UpdatableNodeEditor{
    public override void OnBodyGUI(){
        base.OnBodyGUI();
        serializedObject.Update();
        NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("particlesystem"),true);
        serializedObject.ApplyModifiedProperties();
    }
}

}
