/*
 * Draws the node body after the base body. The serialized object is refreshed, the rigidbody and
 * nPosition fields are drawn with their ports, and edits are applied back to the node.
 */
namespace Caffeine.Flow.Nodes.Actions
{
    using UnityEditor;
    using XNode;
    using XNodeEditor;

    [CustomNodeEditor(typeof(TelraFen_RigidbodyMovePositionNode))]
    public class TelraFen_RigidbodyMovePositionNodeEditor : TelraFen_UpdatableNodeEditor
    {
        public override void OnBodyGUI()
        {
            base.OnBodyGUI();
            serializedObject.Update();
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("rigidbody"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("nPosition"), true);
            serializedObject.ApplyModifiedProperties(); 
        }
    }
}
