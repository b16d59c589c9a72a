/*
 * Node that reports Animator.GetNextAnimatorClipInfoCount for a layer, together with its editor.
 * The int output is served through OutputValue, whose call runs Main, so every read queries the
 * animator again. Inputs are resolved before the animator call, so the call sees values from
 * linked nodes.
 */
using System;
using UnityEngine;
using UnityEditor;
using XNode;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
[CreateNodeMenu("Flow/Actions/Animator/Animator GetNextAnimatorClipInfoCount (layerIndex)")]
    public class TelraFen_AnimatorGetNextAnimatorClipInfoCountNode : TelraFen_UpdatableNode
    {
        [Input(ShowBackingValue.Never, ConnectionType.Override, TypeConstraint.Strict)] public Animator animator;
        [Input(ShowBackingValue.Unconnected, ConnectionType.Override, TypeConstraint.Strict)] public int layerIndex;
        [Output] public int value;

        public Func<int> OutputValue;
        
        public override Delegate GetDelegate(string fieldName)
        {
        	// The delegate is assigned only while the field is null. If OutputValue is set
        	// elsewhere, every later read returns what that delegate produces.
        	if (OutputValue == null) OutputValue = GetValue;
        
            return OutputValue;
        }
        
        public int GetValue()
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
                value = animator.GetNextAnimatorClipInfoCount(layerIndex);
            } else {
                // A missing animator gives 0, so callers cannot tell this case apart from an
                // animator that itself returns 0.
                value = 0;
            }
        }
    }

	[CustomNodeEditor(typeof(TelraFen_AnimatorGetNextAnimatorClipInfoCountNode))]
	public class TelraFen_AnimatorGetNextAnimatorClipInfoCountNodeEditor : TelraFen_UpdatableNodeEditor
	{
		public override void OnBodyGUI()
		{
			base.OnBodyGUI();

			serializedObject.Update();

			NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("animator"), true);
			NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("layerIndex"), true);
			NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("value"), true);

			serializedObject.ApplyModifiedProperties();
		}
	}
}
