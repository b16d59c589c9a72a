/*
 * Sets an integer Animator parameter addressed by a numeric id instead of a name. It also supplies
 * an editor that draws the animator, the id and the value. Main refreshes a linked id and value,
 * then a linked animator, and calls SetInteger only when it holds an animator.
 */
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;
using XNode;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
    [Node.CreateNodeMenu("Flow/Actions/Animator/Animator SetInteger (id, value)")]
    public class TelraFen_AnimatorSetIntegerNode_v1 : TelraFen_UpdatableNode
    {
        [Input(backingValue: ShowBackingValue.Never, connectionType: ConnectionType.Override, typeConstraint: TypeConstraint.Strict)]
        public Animator animator;
        /// <summary>
        /// The id goes to SetInteger unchanged. It must be the parameter's hash as
        /// Animator.StringToHash gives it, not the parameter's position in the list.
        /// </summary>
        [Input(backingValue: ShowBackingValue.Unconnected, connectionType: ConnectionType.Override, typeConstraint: TypeConstraint.Strict)]
        public int id;
        [Input(backingValue: ShowBackingValue.Unconnected, connectionType: ConnectionType.Override, typeConstraint: TypeConstraint.Strict)]
        public int value;

        public override void Main()
        {
            if (GetInputPort("id").Connection != null)
                id = GetInputValue<int>("id");

            if (GetInputPort("value").Connection != null)
                value = GetInputValue<int>("value");

            // The animator is resolved last, and a null one skips the call while the refreshed id
            // and value stay stored.
            if (GetInputPort("animator").Connection != null)
                animator = GetInputValue<Animator>("animator");
            if (animator != null)
                animator.SetInteger(id, value);
        }
    }

    [CustomNodeEditor(typeof(TelraFen_AnimatorSetIntegerNode_v1))]
    public class TelraFen_AnimatorSetIntegerNode_v1Editor : TelraFen_UpdatableNodeEditor
    {
        public override void OnBodyGUI()
        {
            base.OnBodyGUI();
            serializedObject.Update();
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("animator"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("id"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("value"), true);
            serializedObject.ApplyModifiedProperties();
        }
    }
}
