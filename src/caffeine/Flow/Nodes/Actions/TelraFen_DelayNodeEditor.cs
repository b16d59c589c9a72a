/*
 * Draws the delay node by showing the shared updatable-node body first, then the delay field,
 * which is saved back right away.
 */
namespace Caffeine.Flow.Nodes.Actions
{
    using XNodeEditor;
    
    [XNodeEditor.NodeEditor.CustomNodeEditor(typeof(TelraFen_DelayNode))]
    public class TelraFen_DelayNodeEditor : TelraFen_UpdatableNodeEditor
    {
        public override void OnBodyGUI()
        {
            // The base body is drawn before the refresh, so it is not covered by the Update/Apply
            // pair below.
            base.OnBodyGUI();
            serializedObject.Update();
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("delay"));
            serializedObject.ApplyModifiedProperties();
        }
    }
}
