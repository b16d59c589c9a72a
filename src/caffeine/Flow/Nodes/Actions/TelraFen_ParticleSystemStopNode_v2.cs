/*
 * Stops a particle system with all of Stop's default arguments when the flow runs this node. Main
 * copies a connected system into the field and skips the call when it is null. The editor draws
 * the single port.
 */
using UnityEngine;
using XNode;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
    [CreateNodeMenu("Flow/Actions/ParticleSystem/ParticleSystem Stop ()")]
    public class TelraFen_ParticleSystemStopNode_v2 : TelraFen_UpdatableNode {

        [Input(backingValue = ShowBackingValue.Never, typeConstraint = TypeConstraint.Strict, connectionType = ConnectionType.Override)]
        public ParticleSystem particlesystem;

        public override void Main() {
            // The connected system is stored in the field, so it remains there after the call.
            if (GetInputPort("particlesystem").Connection != null){
                particlesystem = GetInputValue<ParticleSystem>("particlesystem",null);
            }

            // A null system makes this a no-op.
            if (particlesystem != null)
                particlesystem.Stop();
        }

    }


[CustomNodeEditor(typeof(TelraFen_ParticleSystemStopNode_v2))]
public class TelraFen_ParticleSystemStopNode_v2Editor : TelraFen_UpdatableNodeEditor{
    public override void OnBodyGUI(){
        base.OnBodyGUI();
        serializedObject.Update();
        NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("particlesystem"),true);
        serializedObject.ApplyModifiedProperties();
    }
}

}
