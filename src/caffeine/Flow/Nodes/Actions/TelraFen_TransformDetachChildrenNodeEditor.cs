/*
 * Draws the node body after the base body. It refreshes the serialized object, draws the transform
 * input with its port, and applies edits back.
 */
namespace Caffeine.Flow.Nodes.Actions
{
    using UnityEditor;
    using XNode;
    using XNodeEditor;

    [CustomNodeEditor(typeof(TelraFen_TransformDetachChildrenNode))]
    public class TelraFen_TransformDetachChildrenNodeEditor : TelraFen_UpdatableNodeEditor
    {
        public override void OnBodyGUI()
        {
            base.OnBodyGUI();
            serializedObject.Update();
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("transform"), true);
            serializedObject.ApplyModifiedProperties(); 
        }
    }
}
