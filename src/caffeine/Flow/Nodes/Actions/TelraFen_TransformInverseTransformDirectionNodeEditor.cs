/*
 * Draws the node body after the base body. It refreshes the serialized object, draws transform,
 * direction and value with their ports, then applies edits so inline changes to direction reach
 * the node.
 */
namespace Caffeine.Flow.Nodes.Actions
{
    using UnityEditor;
    using XNode;
    using XNodeEditor;

    [CustomNodeEditor(typeof(TelraFen_TransformInverseTransformDirectionNode))]
    public class TelraFen_TransformInverseTransformDirectionNodeEditor : TelraFen_UpdatableNodeEditor
    {
        public override void OnBodyGUI()
        {
            base.OnBodyGUI();
            serializedObject.Update();
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("transform"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("direction"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("value"), true);
            serializedObject.ApplyModifiedProperties(); 
        }
    }
}
