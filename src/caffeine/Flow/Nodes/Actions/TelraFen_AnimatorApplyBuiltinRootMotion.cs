/*
 * Calls Animator.ApplyBuiltinRootMotion on an animator supplied through the node's input port. A
 * connected port overwrites the animator field before use. With no connection the serialized field
 * is used, and a null animator makes Main return without effect.
 */
using UnityEngine;
using XNode;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
    [CreateNodeMenu("Flow/Actions/Animator/Animator ApplyBuiltinRootMotion ()")]
    public class TelraFen_AnimatorApplyBuiltinRootMotionNode : TelraFen_UpdatableNode
    {
        /// <summary>
        /// ShowBackingValue.Never hides the inline field, so the animator arrives only through a
        /// connection or a value already stored in the field.
        /// </summary>
        [Input(backingValue = ShowBackingValue.Never, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)] public Animator animator;
        
        public override void Main()
        {
            var inport_animator = GetInputPort("animator");
            if (inport_animator.Connection != null)
            {
                // The connected value is written into the field, so it stays stored after the link
                // is removed.
                animator = GetInputValue("animator", animator);
            }
            
            if (animator == null) return;
            
            animator.ApplyBuiltinRootMotion();
        }
        
    }

    [CustomNodeEditor(typeof(TelraFen_AnimatorApplyBuiltinRootMotionNode))]
    public class TelraFen_AnimatorApplyBuiltinRootMotionNodeEditor : TelraFen_UpdatableNodeEditor
    {
        public override void OnBodyGUI()
        {
            base.OnBodyGUI();
            serializedObject.Update();

            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("animator"), true);

			serializedObject.ApplyModifiedProperties();
        }
    }
}
