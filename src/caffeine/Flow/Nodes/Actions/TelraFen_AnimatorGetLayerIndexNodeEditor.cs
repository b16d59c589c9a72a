/*
 * Wraps Animator.GetLayerIndex as a graph node that outputs the index for a layer name, together
 * with the editor that draws it. Reading the output goes through a cached delegate to GetValue.
 * GetValue reruns Main, so each read reflects the current inputs.
 */
using System;
using UnityEngine;
using UnityEditor;
using XNode;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
[CreateNodeMenu("Flow/Actions/Animator/Animator GetLayerIndex (layerName)")]
    public class TelraFen_AnimatorGetLayerIndexNode : TelraFen_UpdatableNode
    {
        [Input(ShowBackingValue.Never, ConnectionType.Override, TypeConstraint.Strict)] public Animator animator;
        [Input(ShowBackingValue.Unconnected, ConnectionType.Override, TypeConstraint.Strict)] public string layerName;
        [Output] public int value;

        /// <summary>
        /// Created on the first GetDelegate call and then reused, so every caller gets the same
        /// delegate instance.
        /// </summary>
        public Func<int> OutputValue;
        
        public override Delegate GetDelegate(string fieldName)
        {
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
            // Ports are looked up by these strings, which must match the field names. A connected
            // input overwrites layerName, so the last pulled name stays stored after the link is
            // removed.
            if (GetInputPort("layerName").Connection != null) {
                layerName = GetInputValue<string>("layerName");
            }

            if (GetInputPort("animator").Connection != null) {
                animator = GetInputValue<Animator>("animator");
            }
            if (animator != null) {
                value = animator.GetLayerIndex(layerName);
            } else {
                value = 0;
            }
        }
    }

	[CustomNodeEditor(typeof(TelraFen_AnimatorGetLayerIndexNode))]
	public class TelraFen_AnimatorGetLayerIndexNodeEditor : TelraFen_UpdatableNodeEditor
	{
		public override void OnBodyGUI()
		{
			base.OnBodyGUI();

			serializedObject.Update();

			NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("animator"), true);
			NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("layerName"), true);
			NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("value"), true);

			serializedObject.ApplyModifiedProperties();
		}
	}
}
