/*
 * Draws the translate node: event ports from the base editor, then the space choice, direction and
 * target fields.
 */
using UnityEditor;
using UnityEngine;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
    [CustomNodeEditor(typeof(TelraFen_TranslateNode))]
    public class TelraFen_TranslateNodeEditor : TelraFen_UpdatableNodeEditor
    {
        public override void OnBodyGUI()
        {
            // This Update runs before the base call, which updates and applies on its own. The
            // fields below are written back by the final ApplyModifiedProperties.
            serializedObject.Update();

            base.OnBodyGUI();

            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("space"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("direction"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("target"), true);
            serializedObject.ApplyModifiedProperties();
        }
    }
}
