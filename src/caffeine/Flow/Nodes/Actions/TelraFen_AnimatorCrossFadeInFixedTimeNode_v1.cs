/*
 * Wraps Animator.CrossFadeInFixedTime with an explicit layer. Main copies each connected input
 * into its serialized field, in the order stateName, duration, layer, animator. It then
 * cross-fades that layer to stateName over fixedTransitionDuration seconds. Unconnected inputs
 * keep the values set in the node body, except the animator, which has no inline field.
 */
using UnityEngine;
using XNode;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
    [CreateNodeMenu("Flow/Actions/Animator/Animator CrossFadeInFixedTime (stateName, fixedTransitionDuration, layer)")]
    public class TelraFen_AnimatorCrossFadeInFixedTimeNode_v1 : TelraFen_UpdatableNode
    {
        [Input(backingValue = ShowBackingValue.Never, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)] public Animator animator;
        [Input(backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)] public string stateName;
        [Input(backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)] public float fixedTransitionDuration;
        /// <summary>
        /// Defaults to 0, so an untouched unconnected port targets layer 0 rather than the Animator
        /// default the two-argument node relies on.
        /// </summary>
        [Input(backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)] public int layer;
        
        public override void Main()
        {
            var inport_stateName = GetInputPort("stateName");
            if (inport_stateName.Connection != null)
            {
                stateName = GetInputValue("stateName", stateName);
            }
            var inport_fixedTransitionDuration = GetInputPort("fixedTransitionDuration");
            if (inport_fixedTransitionDuration.Connection != null)
            {
                fixedTransitionDuration = GetInputValue("fixedTransitionDuration", fixedTransitionDuration);
            }
            var inport_layer = GetInputPort("layer");
            if (inport_layer.Connection != null)
            {
                // The layer arriving through a link overwrites the field and is kept after the
                // link is removed.
                layer = GetInputValue("layer", layer);
            }
            var inport_animator = GetInputPort("animator");
            if (inport_animator.Connection != null)
            {
                animator = GetInputValue("animator", animator);
            }
            
            // Returns only after every field is updated, so new values stay stored even with no
            // animator.
            if (animator == null) return;
            
            // Example: stateName "Run", duration 0.25 and layer 1 blend the Run state on layer 1
            // in over 0.25 seconds, however long its clip is.
            animator.CrossFadeInFixedTime(stateName, fixedTransitionDuration, layer);
        }
        
    }

    [CustomNodeEditor(typeof(TelraFen_AnimatorCrossFadeInFixedTimeNode_v1))]
    public class TelraFen_AnimatorCrossFadeInFixedTimeNode_v1Editor : TelraFen_UpdatableNodeEditor
    {
        public override void OnBodyGUI()
        {
            base.OnBodyGUI();
            serializedObject.Update();

            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("animator"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("stateName"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("fixedTransitionDuration"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("layer"), true);

			serializedObject.ApplyModifiedProperties();
        }
    }
}
