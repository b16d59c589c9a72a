/*
 * Checks through Animator.HasState whether a state ID exists on a layer and exposes the answer as
 * a bool output; the editor below draws all four fields. Main takes layerIndex, stateID and the
 * animator from links when present and from serialized values otherwise, in that order, then sets
 * value. GetValue runs Main on each read, and GetDelegate returns it wrapped in a cached
 * Func<bool>.
 */
using System;
using UnityEngine;
using UnityEditor;
using XNode;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
[CreateNodeMenu("Flow/Actions/Animator/Animator HasState (layerIndex, stateID)")]
    public class TelraFen_AnimatorHasStateNode : TelraFen_UpdatableNode
    {
        [Input(ShowBackingValue.Never, ConnectionType.Override, TypeConstraint.Strict)] public Animator animator;
        [Input(ShowBackingValue.Unconnected, ConnectionType.Override, TypeConstraint.Strict)] public int layerIndex;
        /// <summary>
        /// Passed unchanged to HasState, so it must be the animator's integer state ID, not a state
        /// name.
        /// </summary>
        [Input(ShowBackingValue.Unconnected, ConnectionType.Override, TypeConstraint.Strict)] public int stateID;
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
            if (GetInputPort("layerIndex").Connection != null) {
                layerIndex = GetInputValue<int>("layerIndex");
            }

            // Example: with layerIndex unconnected at 1 and stateID linked to a node giving 42,
            // Main calls HasState(1, 42), and 42 replaces the stored stateID.
            if (GetInputPort("stateID").Connection != null) {
                stateID = GetInputValue<int>("stateID");
            }

            if (GetInputPort("animator").Connection != null) {
                animator = GetInputValue<Animator>("animator");
            }
            if (animator != null) {
                value = animator.HasState(layerIndex, stateID);
            } else {
                value = false;
            }
        }
    }

	[CustomNodeEditor(typeof(TelraFen_AnimatorHasStateNode))]
	public class TelraFen_AnimatorHasStateNodeEditor : TelraFen_UpdatableNodeEditor
	{
		public override void OnBodyGUI()
		{
			base.OnBodyGUI();

			serializedObject.Update();

			NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("animator"), true);
			NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("layerIndex"), true);
			NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("stateID"), true);
			NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("value"), true);

			serializedObject.ApplyModifiedProperties();
		}
	}
}
