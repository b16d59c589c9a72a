/*
 * Sends a rotation weight for one avatar IK goal to Animator.SetIKRotationWeight. It also supplies
 * an editor for the animator, the goal and the weight. Main copies a linked weight, then a linked
 * animator, into their fields and calls the animator only when it holds one.
 */
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;
using XNode;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
    [Node.CreateNodeMenu("Flow/Actions/Animator/Animator SetIKRotationWeight (goal, value)")]
    public class TelraFen_AnimatorSetIKRotationWeightNode : TelraFen_UpdatableNode
    {
        [Input(backingValue: ShowBackingValue.Never, connectionType: ConnectionType.Override, typeConstraint: TypeConstraint.Strict)]
        public Animator animator;
        /// <summary>
        /// This enum has no port, so the goal is fixed to whatever was chosen in the node body.
        /// </summary>
        [NodeEnum] public AvatarIKGoal goal;

        [Input(backingValue: ShowBackingValue.Unconnected, connectionType: ConnectionType.Override, typeConstraint: TypeConstraint.Strict)]
        public float value;

        public override void Main()
        {
            // A linked weight overwrites the field on each Main. Without a link, the number typed
            // in the node body is passed unchanged.
            if (GetInputPort("value").Connection != null)
                value = GetInputValue<float>("value");
            if (GetInputPort("animator").Connection != null)
                animator = GetInputValue<Animator>("animator");
            if (animator != null)
                animator.SetIKRotationWeight(goal, value);
        }
    }
    
    [CustomNodeEditor(typeof(TelraFen_AnimatorSetIKRotationWeightNode))]
    public class TelraFen_AnimatorSetIKRotationWeightNodeEditor : TelraFen_UpdatableNodeEditor
    {
        public override void OnBodyGUI()
        {
            base.OnBodyGUI();
            serializedObject.Update();
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("animator"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("goal"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("value"), true);
            serializedObject.ApplyModifiedProperties();
        }
    }
}
