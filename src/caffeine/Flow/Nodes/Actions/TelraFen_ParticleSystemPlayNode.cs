/*
 * Plays a particle system when the flow runs this node, optionally playing its child systems as
 * well. Main copies any connected inputs into the node's fields and then calls
 * ParticleSystem.Play. The editor draws both ports between one serialized update and apply, so
 * inspector edits are kept.
 */
using UnityEngine;
using XNode;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
    [CreateNodeMenu("Flow/Actions/ParticleSystem/ParticleSystem Play (withChildren)")]
    public class TelraFen_ParticleSystemPlayNode : TelraFen_UpdatableNode {

        /// <summary>
        /// Only a connection can supply the system, because no inline field is drawn for it.
        /// </summary>
        [Input(backingValue = ShowBackingValue.Never, typeConstraint = TypeConstraint.Strict, connectionType = ConnectionType.Override)]
        public ParticleSystem particlesystem;
		[Input(backingValue = ShowBackingValue.Unconnected, typeConstraint = TypeConstraint.Strict, connectionType = ConnectionType.Override)]
        public bool withChildren;

        public override void Main() {
            // If this port is unconnected, the inspector value of withChildren is used as is.
            if (GetInputPort("withChildren").Connection != null){
                withChildren = GetInputValue<bool>("withChildren",false);
            }
            if (GetInputPort("particlesystem").Connection != null){
                particlesystem = GetInputValue<ParticleSystem>("particlesystem",null);
            }

            // When no system is set, the node does nothing.
            if (particlesystem != null)
                particlesystem.Play(withChildren);
        }

    }


[CustomNodeEditor(typeof(TelraFen_ParticleSystemPlayNode))]
public class TelraFen_ParticleSystemPlayNodeEditor : TelraFen_UpdatableNodeEditor{
    public override void OnBodyGUI(){
        base.OnBodyGUI();
        serializedObject.Update();
        NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("particlesystem"),true);
        NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("withChildren"),true);
        // Writes inspector edits back to the node; without this call they would be dropped.
        serializedObject.ApplyModifiedProperties();
    }
}

}
