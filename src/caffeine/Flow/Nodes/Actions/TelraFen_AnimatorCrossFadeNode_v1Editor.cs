/*
 * Draws the body of the v1 crossfade node in the graph editor: after the base panel, it refreshes
 * the serialized copy, draws animator, stateName, normalizedTransitionDuration and layer by field
 * name in that order, then writes edits back to the node.
 */
using UnityEngine;
using XNodeEditor;


namespace Caffeine.Flow.Nodes.Actions
{
    [NodeEditor.CustomNodeEditorAttribute(typeof(TelraFen_AnimatorCrossFadeNode_v1))]
    public class TelraFen_AnimatorCrossFadeNode_v1Editor : TelraFen_UpdatableNodeEditor
    {
        public override void OnBodyGUI()
        {
            base.OnBodyGUI();
            serializedObject.Update();
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("animator"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("stateName"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("normalizedTransitionDuration"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("layer"), true);
            serializedObject.ApplyModifiedProperties();
        }
    }

}
