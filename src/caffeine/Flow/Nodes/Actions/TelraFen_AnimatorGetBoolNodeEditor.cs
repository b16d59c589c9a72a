/*
 * Draws the GetBool node's animator and nName inputs and its value output after the base panel,
 * syncing the serialized node before drawing and saving edits afterward.
 */
using UnityEngine;
using XNodeEditor;


namespace Caffeine.Flow.Nodes.Actions
{
    [NodeEditor.CustomNodeEditorAttribute(typeof(TelraFen_AnimatorGetBoolNode))]
    public class TelraFen_AnimatorGetBoolNodeEditor : TelraFen_UpdatableNodeEditor
    {
        public override void OnBodyGUI()
        {
            base.OnBodyGUI();
            serializedObject.Update();
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("animator"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("nName"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("value"), true);
            serializedObject.ApplyModifiedProperties();
        }

    }

}
