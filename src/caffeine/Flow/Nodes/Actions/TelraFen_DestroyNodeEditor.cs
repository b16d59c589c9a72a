/*
 * Draws the destroy node: event ports from the base editor, then the field for the object to
 * destroy.
 */
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
    [CustomNodeEditor(typeof(TelraFen_DestroyNode))]

    public class TelraFen_DestroyNodeEditor : TelraFen_UpdatableNodeEditor
    {
        public override void OnBodyGUI()
        {
            base.OnBodyGUI();

            serializedObject.Update();
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("gameObject"), true);
            serializedObject.ApplyModifiedProperties();
        }
    }
}
