/*
 * Draws the node body after the base body. It refreshes the serialized object, draws the rigidbody
 * input and the value output with their ports, then applies edits back.
 */
namespace Caffeine.Flow.Nodes.Actions
{
    using UnityEditor;
    using XNode;
    using XNodeEditor;

    [CustomNodeEditor(typeof(TelraFen_RigidbodyIsSleepingNode))]
    public class TelraFen_RigidbodyIsSleepingNodeEditor : TelraFen_UpdatableNodeEditor
    {
        public override void OnBodyGUI()
        {
            base.OnBodyGUI();
            serializedObject.Update();
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("rigidbody"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("value"), true);
            serializedObject.ApplyModifiedProperties(); 
        }
    }
}
