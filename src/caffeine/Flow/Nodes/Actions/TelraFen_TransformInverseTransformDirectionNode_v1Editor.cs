/*
 * Draws the node body after the base body. It refreshes the serialized object, draws the
 * transform, the three components x, y and z, and value with their ports, and applies edits back
 * to the node.
 */
namespace Caffeine.Flow.Nodes.Actions
{
    using UnityEditor;
    using XNode;
    using XNodeEditor;

    [CustomNodeEditor(typeof(TelraFen_TransformInverseTransformDirectionNode_v1))]
    public class TelraFen_TransformInverseTransformDirectionNode_v1Editor : TelraFen_UpdatableNodeEditor
    {
        public override void OnBodyGUI()
        {
            base.OnBodyGUI();
            serializedObject.Update();
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("transform"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("x"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("y"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("z"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("value"), true);
            // Without applying, values typed into x, y or z would be lost.
            serializedObject.ApplyModifiedProperties(); 
        }
    }
}
