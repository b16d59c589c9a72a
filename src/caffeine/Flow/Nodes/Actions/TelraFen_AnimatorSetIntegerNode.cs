/*
 * Sets an integer Animator parameter looked up by its name string. It also supplies an editor for
 * the animator, the name and the value. Main refreshes a linked name and value, then a linked
 * animator, and calls SetInteger only when it holds an animator.
 */
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;
using XNode;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
    [Node.CreateNodeMenu("Flow/Actions/Animator/Animator SetInteger (name, value)")]
    public class TelraFen_AnimatorSetIntegerNode : TelraFen_UpdatableNode
    {
        [Input(backingValue: ShowBackingValue.Never, connectionType: ConnectionType.Override, typeConstraint: TypeConstraint.Strict)]
        public Animator animator;
        /// <summary>
        /// The name can be typed in the node body or supplied by a string link. The field keeps the
        /// last linked string after the link is removed.
        /// </summary>
        [Input(backingValue: ShowBackingValue.Unconnected, connectionType: ConnectionType.Override, typeConstraint: TypeConstraint.Strict)]
        public string nName;
        [Input(backingValue: ShowBackingValue.Unconnected, connectionType: ConnectionType.Override, typeConstraint: TypeConstraint.Strict)]
        public int value;

        public override void Main()
        {
            if (GetInputPort("nName").Connection != null)
                nName = GetInputValue<string>("nName");

            if (GetInputPort("value").Connection != null)
                value = GetInputValue<int>("value");

            if (GetInputPort("animator").Connection != null)
                animator = GetInputValue<Animator>("animator");
            // The name is passed as it is, with no check here on whether it is empty or matches a
            // parameter.
            if (animator != null)
                animator.SetInteger(nName, value);
        }
    }

    [CustomNodeEditor(typeof(TelraFen_AnimatorSetIntegerNode))]
    public class TelraFen_AnimatorSetIntegerNodeEditor : TelraFen_UpdatableNodeEditor
    {
        public override void OnBodyGUI()
        {
            base.OnBodyGUI();
            serializedObject.Update();
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("animator"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("nName"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("value"), true);
            serializedObject.ApplyModifiedProperties();
        }
    }
}
