/*
 * Feeds a parameter id, a target value, a damping time and a time step from the graph into
 * Animator.SetFloat. It also supplies the editor that draws those inputs on the node. Main copies
 * each linked input into its serialized field, then resolves the animator and calls SetFloat only
 * when it has one. The editor draws between Update and ApplyModifiedProperties, so values typed in
 * the node body land on the same fields Main reads.
 */
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;
using XNode;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
    [Node.CreateNodeMenu("Flow/Actions/Animator/Animator SetFloat (id, value, dampTime, deltaTime)")]
    public class TelraFen_AnimatorSetFloatNode_v3 : TelraFen_UpdatableNode
    {
        /// <summary>
        /// ShowBackingValue.Never hides any inline value, so the animator comes only from a link or
        /// from what an earlier Main stored. Override makes a new link replace the old one, and
        /// Strict accepts only an exactly matching type.
        /// </summary>
        [Input(backingValue: ShowBackingValue.Never, connectionType: ConnectionType.Override, typeConstraint: TypeConstraint.Strict)]
        public Animator animator;
        [Input(backingValue: ShowBackingValue.Unconnected, connectionType: ConnectionType.Override, typeConstraint: TypeConstraint.Strict)]
        public int id;
        [Input(backingValue: ShowBackingValue.Unconnected, connectionType: ConnectionType.Override, typeConstraint: TypeConstraint.Strict)]
        public float value;
        [Input(backingValue: ShowBackingValue.Unconnected, connectionType: ConnectionType.Override, typeConstraint: TypeConstraint.Strict)]
        public float dampTime;
        [Input(backingValue: ShowBackingValue.Unconnected, connectionType: ConnectionType.Override, typeConstraint: TypeConstraint.Strict)]
        public float deltaTime;

        public override void Main()
        {
            // A linked port overwrites its field, and an unlinked one keeps the typed value. For
            // example, with only id linked and value typed as 1.5, SetFloat gets the linked id and
            // 1.5.
            if (GetInputPort("id").Connection != null)
                id = GetInputValue<int>("id");

            if (GetInputPort("value").Connection != null)
                value = GetInputValue<float>("value");

            if (GetInputPort("dampTime").Connection != null)
                dampTime = GetInputValue<float>("dampTime");

            if (GetInputPort("deltaTime").Connection != null)
                deltaTime = GetInputValue<float>("deltaTime");

            if (GetInputPort("animator").Connection != null)
                animator = GetInputValue<Animator>("animator");
            // With no animator linked or stored, the call is skipped, though the inputs pulled
            // above stay in their fields.
            if (animator != null)
                animator.SetFloat(id, value, dampTime, deltaTime);
        }
    }

    [CustomNodeEditor(typeof(TelraFen_AnimatorSetFloatNode_v3))]
    public class TelraFen_AnimatorSetFloatNode_v3Editor : TelraFen_UpdatableNodeEditor
    {
        public override void OnBodyGUI()
        {
            base.OnBodyGUI();
            serializedObject.Update();
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("animator"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("id"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("value"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("dampTime"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("deltaTime"), true);
            serializedObject.ApplyModifiedProperties();
        }
    }
}
