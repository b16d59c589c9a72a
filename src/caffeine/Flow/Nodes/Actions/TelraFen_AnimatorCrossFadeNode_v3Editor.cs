/*
 * Draws the v3 node's six inputs in the graph editor after the base panel, top to bottom in the
 * order listed. Update first loads the node's current values into the serialized copy, and
 * ApplyModifiedProperties afterward saves any edits; without it, values typed into the panel would
 * be lost. Each string has to equal a field name on the node.
 */
using UnityEngine;
using XNodeEditor;


namespace Caffeine.Flow.Nodes.Actions
{
    [NodeEditor.CustomNodeEditorAttribute(typeof(TelraFen_AnimatorCrossFadeNode_v3))]
    public class TelraFen_AnimatorCrossFadeNode_v3Editor : TelraFen_UpdatableNodeEditor
    {
        public override void OnBodyGUI()
        {
            base.OnBodyGUI();
            serializedObject.Update();
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("animator"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("stateName"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("normalizedTransitionDuration"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("layer"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("normalizedTimeOffset"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("normalizedTransitionTime"), true);
            serializedObject.ApplyModifiedProperties();
        }

    }

}
