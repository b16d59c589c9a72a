/*
 * Draws the v4 node's panel in the graph editor after the base panel: the animator port, then the
 * five value inputs in the order listed. The serialized copy is refreshed before drawing and
 * written back afterward, so edits reach the node. The strings have to match the node's field
 * names.
 */
using UnityEngine;
using XNodeEditor;


namespace Caffeine.Flow.Nodes.Actions
{
    [NodeEditor.CustomNodeEditorAttribute(typeof(TelraFen_AnimatorCrossFadeNode_v4))]
    public class TelraFen_AnimatorCrossFadeNode_v4Editor : TelraFen_UpdatableNodeEditor
    {
        public override void OnBodyGUI()
        {
            base.OnBodyGUI();
            serializedObject.Update();
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("animator"), true);
            // Drawn as a plain integer while unlinked, so the state must be given as a hash, not
            // typed as a name.
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("stateHashName"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("normalizedTransitionDuration"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("layer"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("normalizedTimeOffset"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("normalizedTransitionTime"), true);
            serializedObject.ApplyModifiedProperties();
        }

    }

}
