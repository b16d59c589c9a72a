/*
 * Draws the node body after the base body. It refreshes the serialized object, draws the rigidbody
 * input with its port, then applies edits back.
 */
namespace Caffeine.Flow.Nodes.Actions
{
    using UnityEditor;
    using XNode;
    using XNodeEditor;

    [CustomNodeEditor(typeof(TelraFen_RigidbodySleepNode))]
    public class TelraFen_RigidbodySleepNodeEditor : TelraFen_UpdatableNodeEditor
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
