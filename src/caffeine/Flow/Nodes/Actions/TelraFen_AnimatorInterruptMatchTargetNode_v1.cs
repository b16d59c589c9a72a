/*
 * Action node that calls Animator.InterruptMatchTarget with a completeMatch flag, plus an editor
 * that shows the animator and the flag. Main reads the flag first and then the animator, taking
 * each from its link when connected. It makes the call only if an animator is present.
 */
using UnityEngine;
using UnityEditor;
using XNode;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
[CreateNodeMenu("Flow/Actions/Animator/Animator InterruptMatchTarget (completeMatch)")]
    public class TelraFen_AnimatorInterruptMatchTargetNode_v1 : TelraFen_UpdatableNode
    {
        [Input(ShowBackingValue.Never, ConnectionType.Override, TypeConstraint.Strict)] public Animator animator;
        /// <summary>
        /// Passed straight to InterruptMatchTarget. The serialized default of false applies until a
        /// value is set on the node or linked in.
        /// </summary>
        [Input(ShowBackingValue.Unconnected, ConnectionType.Override, TypeConstraint.Strict)] public bool completeMatch;

        
        public override void Main()
        {
            if (GetInputPort("completeMatch").Connection != null) {
                completeMatch = GetInputValue<bool>("completeMatch");
            }

            // The animator is resolved after the flag, but both are read before the call, so their
            // order does not change the result.
            if (GetInputPort("animator").Connection != null) {
                animator = GetInputValue<Animator>("animator");
            }
            if (animator != null) {
                animator.InterruptMatchTarget(completeMatch);
            }
        }
    }

	[CustomNodeEditor(typeof(TelraFen_AnimatorInterruptMatchTargetNode_v1))]
	public class TelraFen_AnimatorInterruptMatchTargetNode_v1Editor : TelraFen_UpdatableNodeEditor
	{
		public override void OnBodyGUI()
		{
			base.OnBodyGUI();

			serializedObject.Update();

			NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("animator"), true);
			NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("completeMatch"), true);

			serializedObject.ApplyModifiedProperties();
		}
	}
}
