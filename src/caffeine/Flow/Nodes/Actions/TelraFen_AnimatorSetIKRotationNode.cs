/*
 * Applies a rotation for one avatar IK goal through Animator.SetIKRotation. It also supplies an
 * editor that lists the animator, the goal and the rotation. Main refreshes a linked rotation,
 * then a linked animator, and calls the animator only when it holds one.
 */
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;
using XNode;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
    [Node.CreateNodeMenu("Flow/Actions/Animator/Animator SetIKRotation (goal, goalRotation)")]
    public class TelraFen_AnimatorSetIKRotationNode : TelraFen_UpdatableNode
    {
        [Input(backingValue: ShowBackingValue.Never, connectionType: ConnectionType.Override, typeConstraint: TypeConstraint.Strict)]
        public Animator animator;
        [NodeEnum] public AvatarIKGoal goal;

        /// <summary>
        /// Strict typing lets only a Quaternion output feed this port. With no link, the stored
        /// quaternion is passed as it stands.
        /// </summary>
        [Input(backingValue: ShowBackingValue.Unconnected, connectionType: ConnectionType.Override, typeConstraint: TypeConstraint.Strict)]
        public Quaternion goalRotation;

        public override void Main()
        {
            if (GetInputPort("goalRotation").Connection != null)
                goalRotation = GetInputValue<Quaternion>("goalRotation");
            if (GetInputPort("animator").Connection != null)
                animator = GetInputValue<Animator>("animator");
            if (animator != null)
                animator.SetIKRotation(goal, goalRotation);
        }
    }
    
    [CustomNodeEditor(typeof(TelraFen_AnimatorSetIKRotationNode))]
    public class TelraFen_AnimatorSetIKRotationNodeEditor : TelraFen_UpdatableNodeEditor
    {
        public override void OnBodyGUI()
        {
            base.OnBodyGUI();
            serializedObject.Update();
            // The fields are drawn in this order, so the body shows the animator, the goal and the
            // rotation from top to bottom. The rotation's inline value disappears while its port
            // is linked.
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("animator"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("goal"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("goalRotation"), true);
            serializedObject.ApplyModifiedProperties();
        }
    }
}
