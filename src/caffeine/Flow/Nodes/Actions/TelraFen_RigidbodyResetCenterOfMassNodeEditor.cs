/*
 * Draws the node body after the base body. It refreshes the serialized object, draws only the
 * rigidbody input with its port, and applies edits back.
 */
namespace Caffeine.Flow.Nodes.Actions
{
    using UnityEditor;
    using XNode;
    using XNodeEditor;

    [CustomNodeEditor(typeof(TelraFen_RigidbodyResetCenterOfMassNode))]
    public class TelraFen_RigidbodyResetCenterOfMassNodeEditor : TelraFen_UpdatableNodeEditor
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
