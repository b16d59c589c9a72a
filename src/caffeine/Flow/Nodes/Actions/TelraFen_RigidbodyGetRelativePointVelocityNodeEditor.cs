/*
 * Draws the node body after the base body. It refreshes the serialized copy, draws the rigidbody,
 * relativePoint and value fields with their ports, and writes any inspector edits back.
 */
namespace Caffeine.Flow.Nodes.Actions
{
    using UnityEditor;
    using XNode;
    using XNodeEditor;

    [CustomNodeEditor(typeof(TelraFen_RigidbodyGetRelativePointVelocityNode))]
    public class TelraFen_RigidbodyGetRelativePointVelocityNodeEditor : TelraFen_UpdatableNodeEditor
    {
        public override void OnBodyGUI()
        {
            base.OnBodyGUI();
            // Updating first makes the drawn fields show values Main has written since the last
            // repaint.
            serializedObject.Update();
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("rigidbody"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("relativePoint"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("value"), true);
            serializedObject.ApplyModifiedProperties(); 
        }
    }
}
