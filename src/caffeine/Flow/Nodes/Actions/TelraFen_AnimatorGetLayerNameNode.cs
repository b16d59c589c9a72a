/*
 * Graph node that returns Animator.GetLayerName for a layer index, with its editor. Reading the
 * output calls GetValue through a delegate. GetValue runs Main every time, so no result is kept
 * between pulls.
 */
using System;
using UnityEngine;
using UnityEditor;
using XNode;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
[CreateNodeMenu("Flow/Actions/Animator/Animator GetLayerName (layerIndex)")]
    public class TelraFen_AnimatorGetLayerNameNode : TelraFen_UpdatableNode
    {
        [Input(ShowBackingValue.Never, ConnectionType.Override, TypeConstraint.Strict)] public Animator animator;
        [Input(ShowBackingValue.Unconnected, ConnectionType.Override, TypeConstraint.Strict)] public int layerIndex;
        [Output] public string value;

        public Func<string> OutputValue;
        
        /// <summary>
        /// fieldName is not consulted; the same lazily created Func&lt;string&gt; is handed out for
        /// the node's single output.
        /// </summary>
        public override Delegate GetDelegate(string fieldName)
        {
        	if (OutputValue == null) OutputValue = GetValue;
        
            return OutputValue;
        }
        
        public string GetValue()
        {
            Main();

            return value;
        }
        
        public override void Main()
        {
            // When this port is connected, for example to a node yielding 2, layerIndex becomes 2.
            // It stays 2 in the serialized field after the link is removed.
            if (GetInputPort("layerIndex").Connection != null) {
                layerIndex = GetInputValue<int>("layerIndex");
            }

            if (GetInputPort("animator").Connection != null) {
                animator = GetInputValue<Animator>("animator");
            }
            if (animator != null) {
                value = animator.GetLayerName(layerIndex);
            } else {
                // Without an animator the output is null, not an empty string, so consumers must
                // handle null.
                value = null;
            }
        }
    }

	[CustomNodeEditor(typeof(TelraFen_AnimatorGetLayerNameNode))]
	public class TelraFen_AnimatorGetLayerNameNodeEditor : TelraFen_UpdatableNodeEditor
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
