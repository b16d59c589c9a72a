/*
 * Draws the node body after the base body. It refreshes the serialized object, draws the single
 * rigidbody input with its port, and applies edits back to the node.
 */
namespace Caffeine.Flow.Nodes.Actions
{
    using UnityEditor;
    using XNode;
    using XNodeEditor;

    [CustomNodeEditor(typeof(TelraFen_RigidbodyResetInertiaTensorNode))]
    public class TelraFen_RigidbodyResetInertiaTensorNodeEditor : TelraFen_UpdatableNodeEditor
    {
        public override void OnBodyGUI()
        {
            base.OnBodyGUI();
            serializedObject.Update();
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("rigidbody"), true);
            serializedObject.ApplyModifiedProperties(); 
        }
    }
}
