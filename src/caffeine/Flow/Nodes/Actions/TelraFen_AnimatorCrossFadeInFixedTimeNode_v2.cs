/*
 * Wraps the four-argument Animator.CrossFadeInFixedTime: state name, transition duration, layer
 * and a start offset in the destination state. Main copies each connected input into its
 * serialized field in declaration order, with the animator last. It then starts the cross-fade.
 * Unconnected inputs fall back to the values set in the node body. The animator has no inline
 * field, so it comes only from a connection or a value already stored.
 */
using UnityEngine;
using XNode;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
    [CreateNodeMenu("Flow/Actions/Animator/Animator CrossFadeInFixedTime (stateName, fixedTransitionDuration, layer, fixedTimeOffset)")]
    public class TelraFen_AnimatorCrossFadeInFixedTimeNode_v2 : TelraFen_UpdatableNode
    {
        [Input(backingValue = ShowBackingValue.Never, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)] public Animator animator;
        [Input(backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)] public string stateName;
        [Input(backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)] public float fixedTransitionDuration;
        [Input(backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)] public int layer;
        /// <summary>
        /// Seconds into the destination state at which playback begins. Defaults to 0, the state's
        /// start.
        /// </summary>
        [Input(backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)] public float fixedTimeOffset;
        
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
                layer = GetInputValue("layer", layer);
            }
            var inport_fixedTimeOffset = GetInputPort("fixedTimeOffset");
            if (inport_fixedTimeOffset.Connection != null)
            {
                // Like the other inputs, a connected offset overwrites the field and persists
                // after the link is removed.
                fixedTimeOffset = GetInputValue("fixedTimeOffset", fixedTimeOffset);
            }
            var inport_animator = GetInputPort("animator");
            if (inport_animator.Connection != null)
            {
                animator = GetInputValue("animator", animator);
            }
            
            // Checked after every field is written, so a missing animator still leaves the new
            // values stored.
            if (animator == null) return;
            
            // Example: stateName "Jump", duration 0.2, layer 0 and offset 0.5 blend over 0.2
            // seconds into Jump on layer 0, starting half a second into that state.
            animator.CrossFadeInFixedTime(stateName, fixedTransitionDuration, layer, fixedTimeOffset);
        }
        
    }

    [CustomNodeEditor(typeof(TelraFen_AnimatorCrossFadeInFixedTimeNode_v2))]
    public class TelraFen_AnimatorCrossFadeInFixedTimeNode_v2Editor : TelraFen_UpdatableNodeEditor
    {
        public override void OnBodyGUI()
        {
            base.OnBodyGUI();
            serializedObject.Update();

            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("animator"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("stateName"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("fixedTransitionDuration"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("layer"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("fixedTimeOffset"), true);

			serializedObject.ApplyModifiedProperties();
        }
    }
}
