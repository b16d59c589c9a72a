/*
 * Draws the v7 node's animator, stateHashName and normalizedTransitionDuration after the base
 * panel, loading the node's values first and applying edits after. Each string must equal a field
 * name on the node.
 */
using UnityEngine;
using XNodeEditor;


namespace Caffeine.Flow.Nodes.Actions
{
    [NodeEditor.CustomNodeEditorAttribute(typeof(TelraFen_AnimatorCrossFadeNode_v7))]
    public class TelraFen_AnimatorCrossFadeNode_v7Editor : TelraFen_UpdatableNodeEditor
    {
        public override void OnBodyGUI()
        {
            base.OnBodyGUI();
            serializedObject.Update();
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("animator"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("stateHashName"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("normalizedTransitionDuration"), true);
            serializedObject.ApplyModifiedProperties();
        }
    }

}
