/*
 * Draws the node body after the base body. It refreshes the serialized object, draws the rigidbody
 * and density fields with their ports, and applies edits back to the node.
 */
namespace Caffeine.Flow.Nodes.Actions
{
    using UnityEditor;
    using XNode;
    using XNodeEditor;

    [CustomNodeEditor(typeof(TelraFen_RigidbodySetDensityNode))]
    public class TelraFen_RigidbodySetDensityNodeEditor : TelraFen_UpdatableNodeEditor
    {
        public override void OnBodyGUI()
        {
            base.OnBodyGUI();
            serializedObject.Update();
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("rigidbody"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("density"), true);
            serializedObject.ApplyModifiedProperties(); 
        }
    }
}
