/*
 * Draws the v7 node body: the base node content first, then all six inputs in declaration order.
 * Serialized state is synced before drawing and applied after, so edits reach the node.
 */
using UnityEditor;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
    [CustomNodeEditor(typeof(TelraFen_AnimatorCrossFadeInFixedTimeNode_v7))]
    public class TelraFen_AnimatorCrossFadeInFixedTimeNode_v7Editor : TelraFen_UpdatableNodeEditor
    {

        public override void OnBodyGUI()
        {
            // Runs first so that whatever the updatable base node draws sits above these ports.
            base.OnBodyGUI();

            serializedObject.Update();

            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("animator"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("stateHashName"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("fixedTransitionDuration"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("layer"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("fixedTimeOffset"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("normalizedTransitionTime"), true);

            serializedObject.ApplyModifiedProperties();
        }

    }
}
