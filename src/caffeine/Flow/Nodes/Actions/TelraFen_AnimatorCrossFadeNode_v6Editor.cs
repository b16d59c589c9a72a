/*
 * Draws the v6 node's animator, stateHashName, normalizedTransitionDuration and layer in the graph
 * editor after the base panel, syncing the serialized node before drawing and saving edits
 * afterward. Field names are matched by string.
 */
using UnityEngine;
using XNodeEditor;


namespace Caffeine.Flow.Nodes.Actions
{
    [NodeEditor.CustomNodeEditorAttribute(typeof(TelraFen_AnimatorCrossFadeNode_v6))]
    public class TelraFen_AnimatorCrossFadeNode_v6Editor : TelraFen_UpdatableNodeEditor
    {
        public override void OnBodyGUI()
        {
            base.OnBodyGUI();
            serializedObject.Update();
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("animator"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("stateHashName"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("normalizedTransitionDuration"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("layer"), true);
            serializedObject.ApplyModifiedProperties();
        }

    }

}
