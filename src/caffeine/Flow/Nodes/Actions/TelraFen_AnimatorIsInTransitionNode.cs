/*
 * Node whose bool output is Animator.IsInTransition for one layer, with the matching editor. A
 * read of the output calls GetValue through the cached OutputValue delegate. GetValue reruns Main,
 * so the answer is taken at read time, and Main first overwrites layerIndex and the animator from
 * connected ports.
 */
using System;
using UnityEngine;
using UnityEditor;
using XNode;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
[CreateNodeMenu("Flow/Actions/Animator/Animator IsInTransition (layerIndex)")]
    public class TelraFen_AnimatorIsInTransitionNode : TelraFen_UpdatableNode
    {
        [Input(ShowBackingValue.Never, ConnectionType.Override, TypeConstraint.Strict)] public Animator animator;
        [Input(ShowBackingValue.Unconnected, ConnectionType.Override, TypeConstraint.Strict)] public int layerIndex;
        [Output] public bool value;

        public Func<bool> OutputValue;
        
        /// <summary>
        /// Returns GetValue for any fieldName, which holds because value is the node's only output
        /// port.
        /// </summary>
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
            if (GetInputPort("layerIndex").Connection != null) {
                layerIndex = GetInputValue<int>("layerIndex");
            }

            if (GetInputPort("animator").Connection != null) {
                animator = GetInputValue<Animator>("animator");
            }
            if (animator != null) {
                value = animator.IsInTransition(layerIndex);
            } else {
                // With no animator the output is false, so a false result does not show that an
                // animator was present.
                value = false;
            }
        }
    }

	[CustomNodeEditor(typeof(TelraFen_AnimatorIsInTransitionNode))]
	public class TelraFen_AnimatorIsInTransitionNodeEditor : TelraFen_UpdatableNodeEditor
	{
		public override void OnBodyGUI()
		{
			base.OnBodyGUI();

			serializedObject.Update();

			NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("animator"), true);
			// The strings passed to FindProperty must match the node's field names, or that field
			// will not be drawn.
			NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("layerIndex"), true);
			NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("value"), true);

			serializedObject.ApplyModifiedProperties();
		}
	}
}
