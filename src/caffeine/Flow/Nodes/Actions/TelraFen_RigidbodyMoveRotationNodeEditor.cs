/*
 * Draws the node body after the base body. It refreshes the serialized object, draws the rigidbody
 * and rot fields with their ports, and applies any edits back to the node.
 */
namespace Caffeine.Flow.Nodes.Actions
{
    using UnityEditor;
    using XNode;
    using XNodeEditor;

    [CustomNodeEditor(typeof(TelraFen_RigidbodyMoveRotationNode))]
    public class TelraFen_RigidbodyMoveRotationNodeEditor : TelraFen_UpdatableNodeEditor
    {
        public override void OnBodyGUI()
        {
            base.OnBodyGUI();
            serializedObject.Update();
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("rigidbody"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("rot"), true);
            serializedObject.ApplyModifiedProperties(); 
        }
    }
}
