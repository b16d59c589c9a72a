/*
 * Draws the insert node: the base editor's entry and exit event ports first, then the list, item
 * and index fields beneath them.
 */
using UnityEngine;
using XNode;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
    [CustomNodeEditor(typeof(TelraFen_AddGameObjectItemNode))]

    public class TelraFen_AddGameObjectItemNodeEditor : TelraFen_UpdatableNodeEditor
    {
        public override void OnBodyGUI()
        {
            base.OnBodyGUI();

            // Update before the fields and ApplyModifiedProperties after them write edits made
            // here back to the node.
            serializedObject.Update();
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("list"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("Item"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("index"), true);
            serializedObject.ApplyModifiedProperties();
        }
    }
}
