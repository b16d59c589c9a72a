/*
 * Sets the weight of one Animator layer, chosen by index, through SetLayerWeight. It also supplies
 * an editor for the animator, the index and the weight. Main refreshes a linked index and weight,
 * then a linked animator, and calls the animator only when it holds one.
 */
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;
using XNode;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
    [Node.CreateNodeMenu("Flow/Actions/Animator/Animator SetLayerWeight (layerIndex, weight)")]
    public class TelraFen_AnimatorSetLayerWeightNode : TelraFen_UpdatableNode
    {
        [Input(backingValue: ShowBackingValue.Never, connectionType: ConnectionType.Override, typeConstraint: TypeConstraint.Strict)]
        public Animator animator;
        /// <summary>
        /// The index counts from zero in the controller's layer list. This node does no range
        /// check, so whatever the link or the field holds is passed through.
        /// </summary>
        [Input(backingValue: ShowBackingValue.Unconnected, connectionType: ConnectionType.Override, typeConstraint: TypeConstraint.Strict)]
        public int layerIndex;
        [Input(backingValue: ShowBackingValue.Unconnected, connectionType: ConnectionType.Override, typeConstraint: TypeConstraint.Strict)]
        public float weight;

        public override void Main()
        {
            if (GetInputPort("layerIndex").Connection != null)
                layerIndex = GetInputValue<int>("layerIndex");

            if (GetInputPort("weight").Connection != null)
                weight = GetInputValue<float>("weight");

            if (GetInputPort("animator").Connection != null)
                animator = GetInputValue<Animator>("animator");
            if (animator != null)
                animator.SetLayerWeight(layerIndex, weight);
        }
    }

    [CustomNodeEditor(typeof(TelraFen_AnimatorSetLayerWeightNode))]
    public class TelraFen_AnimatorSetLayerWeightNodeEditor : TelraFen_UpdatableNodeEditor
    {
        public override void OnBodyGUI()
        {
            base.OnBodyGUI();
            // Update loads the node's current values before drawing, so the fields show what Main
            // last stored. ApplyModifiedProperties then writes edits made in the body back to the
            // node.
            serializedObject.Update();
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("animator"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("layerIndex"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("weight"), true);
            serializedObject.ApplyModifiedProperties();
        }
    }
}
