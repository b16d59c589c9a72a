/*
 * Draws the v5 node's animator port and four value inputs in the graph editor, in the order
 * listed, after the base panel. Update loads current values before drawing, and
 * ApplyModifiedProperties saves edits afterward. The strings have to match the node's field names.
 */
using UnityEngine;
using XNodeEditor;


namespace Caffeine.Flow.Nodes.Actions
{
    [NodeEditor.CustomNodeEditorAttribute(typeof(TelraFen_AnimatorCrossFadeNode_v5))]
    public class TelraFen_AnimatorCrossFadeNode_v5Editor : TelraFen_UpdatableNodeEditor
    {
        public override void OnBodyGUI()
        {
            base.OnBodyGUI();
            serializedObject.Update();
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("animator"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("stateHashName"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("normalizedTransitionDuration"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("layer"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("normalizedTimeOffset"), true);
            serializedObject.ApplyModifiedProperties();
        }
    }

}
