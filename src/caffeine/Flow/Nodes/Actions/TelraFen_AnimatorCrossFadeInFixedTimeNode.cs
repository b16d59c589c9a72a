/*
 * Wraps the two-argument Animator.CrossFadeInFixedTime in a flow node. Main copies each connected
 * input into its serialized field, then cross-fades the animator to stateName over
 * fixedTransitionDuration seconds. Unconnected stateName and duration use the values typed into
 * the node body. The animator has no inline field.
 */
using UnityEngine;
using XNode;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
    [CreateNodeMenu("Flow/Actions/Animator/Animator CrossFadeInFixedTime (stateName, fixedTransitionDuration)")]
    public class TelraFen_AnimatorCrossFadeInFixedTimeNode : TelraFen_UpdatableNode
    {
        [Input(backingValue = ShowBackingValue.Never, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)] public Animator animator;
        [Input(backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)] public string stateName;
        [Input(backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)] public float fixedTransitionDuration;
        
        public override void Main()
        {
            var inport_stateName = GetInputPort("stateName");
            if (inport_stateName.Connection != null)
            {
                // Connected values are written back into the fields, so the last received value
                // stays stored after the link is removed.
                stateName = GetInputValue("stateName", stateName);
            }
            var inport_fixedTransitionDuration = GetInputPort("fixedTransitionDuration");
            if (inport_fixedTransitionDuration.Connection != null)
            {
                fixedTransitionDuration = GetInputValue("fixedTransitionDuration", fixedTransitionDuration);
            }
            var inport_animator = GetInputPort("animator");
            if (inport_animator.Connection != null)
            {
                animator = GetInputValue("animator", animator);
            }
            
            // The null check comes after every field is updated, so a missing animator still
            // leaves the new stateName and duration stored.
            if (animator == null) return;
            
            // Layer and time offset stay at the overload's defaults; the _v1 and _v2 nodes expose
            // them.
            animator.CrossFadeInFixedTime(stateName, fixedTransitionDuration);
        }
        
    }

    [CustomNodeEditor(typeof(TelraFen_AnimatorCrossFadeInFixedTimeNode))]
    public class TelraFen_AnimatorCrossFadeInFixedTimeNodeEditor : TelraFen_UpdatableNodeEditor
    {
        public override void OnBodyGUI()
        {
            base.OnBodyGUI();
            serializedObject.Update();

            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("animator"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("stateName"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("fixedTransitionDuration"), true);

			serializedObject.ApplyModifiedProperties();
        }
    }
}
