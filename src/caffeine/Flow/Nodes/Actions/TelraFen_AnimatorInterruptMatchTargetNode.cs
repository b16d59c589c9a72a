/*
 * Action node that calls Animator.InterruptMatchTarget with no arguments, plus an editor that
 * draws only the animator port. It has no output, so it acts only when Main is invoked.
 */
using UnityEngine;
using UnityEditor;
using XNode;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
[CreateNodeMenu("Flow/Actions/Animator/Animator InterruptMatchTarget ()")]
    public class TelraFen_AnimatorInterruptMatchTargetNode : TelraFen_UpdatableNode
    {
        [Input(ShowBackingValue.Never, ConnectionType.Override, TypeConstraint.Strict)] public Animator animator;

        
        public override void Main()
        {
            // A linked animator replaces the serialized one and stays stored after the link is
            // removed.
            if (GetInputPort("animator").Connection != null) {
                animator = GetInputValue<Animator>("animator");
            }
            // When no animator is available, Main does nothing and raises no error.
            if (animator != null) {
                animator.InterruptMatchTarget();
            }
        }
    }

	[CustomNodeEditor(typeof(TelraFen_AnimatorInterruptMatchTargetNode))]
	public class TelraFen_AnimatorInterruptMatchTargetNodeEditor : TelraFen_UpdatableNodeEditor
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
