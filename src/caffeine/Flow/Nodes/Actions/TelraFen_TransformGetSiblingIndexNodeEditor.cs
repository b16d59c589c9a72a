/*
 * Draws the node body after the base body. It refreshes the serialized object, draws the transform
 * input and the value output with their ports, and applies edits back to the node.
 */
namespace Caffeine.Flow.Nodes.Actions
{
    using UnityEditor;
    using XNode;
    using XNodeEditor;

    [CustomNodeEditor(typeof(TelraFen_TransformGetSiblingIndexNode))]
    public class TelraFen_TransformGetSiblingIndexNodeEditor : TelraFen_UpdatableNodeEditor
    {
        public override void OnBodyGUI()
        {
            base.OnBodyGUI();
            serializedObject.Update();
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("transform"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("value"), true);
            serializedObject.ApplyModifiedProperties(); 
        }
    }
}
