/*
 * Draws the string contains node: the base editor's entry and exit event ports first, then the
 * cases list, input string, matched string and contains fields in that order.
 */
using XNode;
using Newtonsoft.Json.Linq;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
    [CustomNodeEditor(typeof(TelraFen_StringContainsNode))]
    public class TelraFen_StringContainsNodeEditor : TelraFen_UpdatableNodeEditor
    {
        public override void OnBodyGUI()
        {
            base.OnBodyGUI();

            serializedObject.Update();
            // The true argument draws child properties, so each entry of the cases list can be
            // expanded and edited.
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("CasesList"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("inputString"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("matchedString"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("contains"), true);
            serializedObject.ApplyModifiedProperties();
        }
    }
}
