/*
 * Same curve-control query as the name-based node, but keyed by an integer parameter id, with its
 * editor. The delegate from GetDelegate runs GetValue, which reruns Main on each read. Main copies
 * a connected id and animator into their fields before asking the animator.
 */
using System;
using UnityEngine;
using UnityEditor;
using XNode;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
[CreateNodeMenu("Flow/Actions/Animator/Animator IsParameterControlledByCurve (id)")]
    public class TelraFen_AnimatorIsParameterControlledByCurveNode_v1 : TelraFen_UpdatableNode
    {
        [Input(ShowBackingValue.Never, ConnectionType.Override, TypeConstraint.Strict)] public Animator animator;
        /// <summary>
        /// Passed straight to IsParameterControlledByCurve, so it must be the parameter ID the
        /// animator uses (as produced by Animator.StringToHash), not a position in its parameter
        /// list.
        /// </summary>
        [Input(ShowBackingValue.Unconnected, ConnectionType.Override, TypeConstraint.Strict)] public int id;
        [Output] public bool value;

        public Func<bool> OutputValue;
        
        public override Delegate GetDelegate(string fieldName)
        {
        	if (OutputValue == null) OutputValue = GetValue;
        
            return OutputValue;
        }
        
        public bool GetValue()
        {
            Main();

            return value;
        }
        
        public override void Main()
        {
            // Example: with id linked to a node giving 7, Main stores 7 in id and queries
            // parameter ID 7. When id is unlinked, the stored id is used.
            if (GetInputPort("id").Connection != null) {
                id = GetInputValue<int>("id");
            }

            if (GetInputPort("animator").Connection != null) {
                animator = GetInputValue<Animator>("animator");
            }
            if (animator != null) {
                value = animator.IsParameterControlledByCurve(id);
            } else {
                value = false;
            }
        }
    }

	[CustomNodeEditor(typeof(TelraFen_AnimatorIsParameterControlledByCurveNode_v1))]
	public class TelraFen_AnimatorIsParameterControlledByCurveNode_v1Editor : TelraFen_UpdatableNodeEditor
	{
		public override void OnBodyGUI()
		{
			base.OnBodyGUI();

			serializedObject.Update();

			NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("animator"), true);
			NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("id"), true);
			NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("value"), true);

			serializedObject.ApplyModifiedProperties();
		}
	}
}
