/*
 * Pushes a position for one avatar IK hint into an Animator through SetIKHintPosition. It also
 * supplies an editor that draws the animator, the hint and the position. Main pulls a linked
 * position, then a linked animator, and skips the call when no animator is held.
 */
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;
using XNode;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
    [Node.CreateNodeMenu("Flow/Actions/Animator/Animator SetIKHintPosition (hint, hintPosition)")]
    public class TelraFen_AnimatorSetIKHintPositionNode : TelraFen_UpdatableNode
    {
        [Input(backingValue: ShowBackingValue.Never, connectionType: ConnectionType.Override, typeConstraint: TypeConstraint.Strict)]
        public Animator animator;
        /// <summary>
        /// This enum field has no port, so the hint is picked only in the node body and cannot be
        /// supplied by a link.
        /// </summary>
        [NodeEnum] public AvatarIKHint hint;

        [Input(backingValue: ShowBackingValue.Unconnected, connectionType: ConnectionType.Override, typeConstraint: TypeConstraint.Strict)]
        public Vector3 hintPosition;

        public override void Main()
        {
            if (GetInputPort("hintPosition").Connection != null)
                hintPosition = GetInputValue<Vector3>("hintPosition");
            // The field is assigned only while the port is linked. After unlinking, it still holds
            // the last animator pulled, and the call keeps running against it.
            if (GetInputPort("animator").Connection != null)
                animator = GetInputValue<Animator>("animator");
            if (animator != null)
                animator.SetIKHintPosition(hint, hintPosition);
        }
    }
    
    [CustomNodeEditor(typeof(TelraFen_AnimatorSetIKHintPositionNode))]
    public class TelraFen_AnimatorSetIKHintPositionNodeEditor : TelraFen_UpdatableNodeEditor
    {
        public override void OnBodyGUI()
        {
            base.OnBodyGUI();
            serializedObject.Update();
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("animator"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("hint"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("hintPosition"), true);
            serializedObject.ApplyModifiedProperties();
        }
    }
}
