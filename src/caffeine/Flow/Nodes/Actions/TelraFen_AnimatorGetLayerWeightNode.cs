/*
 * Exposes Animator.GetLayerWeight as a float output, alongside the editor that lays out the node's
 * fields. Main takes layerIndex and the animator from connections when present and from serialized
 * values otherwise. It then stores the weight in value, which GetValue returns after rerunning
 * Main.
 */
using System;
using UnityEngine;
using UnityEditor;
using XNode;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
[CreateNodeMenu("Flow/Actions/Animator/Animator GetLayerWeight (layerIndex)")]
    public class TelraFen_AnimatorGetLayerWeightNode : TelraFen_UpdatableNode
    {
        /// <summary>
        /// ShowBackingValue.Never keeps the animator from being drawn as an editable field on the
        /// node, so it is supplied by a connection. Override lets a new link replace the old one.
        /// </summary>
        [Input(ShowBackingValue.Never, ConnectionType.Override, TypeConstraint.Strict)] public Animator animator;
        [Input(ShowBackingValue.Unconnected, ConnectionType.Override, TypeConstraint.Strict)] public int layerIndex;
        [Output] public float value;

        public Func<float> OutputValue;
        
        public override Delegate GetDelegate(string fieldName)
        {
        	if (OutputValue == null) OutputValue = GetValue;
        
            return OutputValue;
        }
        
        public float GetValue()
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
            // Example: with layerIndex left at 0 and an animator linked, this reads the base
            // layer's weight. With nothing linked to the animator port, value becomes 0.
            if (animator != null) {
                value = animator.GetLayerWeight(layerIndex);
            } else {
                value = 0;
            }
        }
    }

	[CustomNodeEditor(typeof(TelraFen_AnimatorGetLayerWeightNode))]
	public class TelraFen_AnimatorGetLayerWeightNodeEditor : TelraFen_UpdatableNodeEditor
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
