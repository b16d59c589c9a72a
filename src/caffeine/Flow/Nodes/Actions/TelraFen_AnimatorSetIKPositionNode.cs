/*
 * Sets the IK position of one avatar goal on an Animator through SetIKPosition. It also supplies
 * an editor that lists the animator, the goal and the position. Main takes a linked position, then
 * a linked animator, and makes the call only when it holds an animator.
 */
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;
using XNode;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
    [Node.CreateNodeMenu("Flow/Actions/Animator/Animator SetIKPosition (goal, goalPosition)")]
    public class TelraFen_AnimatorSetIKPositionNode : TelraFen_UpdatableNode
    {
        [Input(backingValue: ShowBackingValue.Never, connectionType: ConnectionType.Override, typeConstraint: TypeConstraint.Strict)]
        public Animator animator;
        /// <summary>
        /// The goal is a plain enum field with no port, chosen only in the node body.
        /// </summary>
        [NodeEnum] public AvatarIKGoal goal;

        [Input(backingValue: ShowBackingValue.Unconnected, connectionType: ConnectionType.Override, typeConstraint: TypeConstraint.Strict)]
        public Vector3 goalPosition;

        public override void Main()
        {
            // A Vector3 link replaces the whole stored position. With no link, the typed vector is
            // used as it stands, and for a new node that is (0, 0, 0).
            if (GetInputPort("goalPosition").Connection != null)
                goalPosition = GetInputValue<Vector3>("goalPosition");
            if (GetInputPort("animator").Connection != null)
                animator = GetInputValue<Animator>("animator");
            // With a null animator nothing is called, and this node raises no error.
            if (animator != null)
                animator.SetIKPosition(goal, goalPosition);
        }
    }
    
    [CustomNodeEditor(typeof(TelraFen_AnimatorSetIKPositionNode))]
    public class TelraFen_AnimatorSetIKPositionNodeEditor : TelraFen_UpdatableNodeEditor
    {
        public override void OnBodyGUI()
        {
            base.OnBodyGUI();
            serializedObject.Update();
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("animator"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("goal"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("goalPosition"), true);
            serializedObject.ApplyModifiedProperties();
        }
    }
}
