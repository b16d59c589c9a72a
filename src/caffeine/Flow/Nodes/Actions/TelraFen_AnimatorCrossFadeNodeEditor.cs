/*
 * Draws the normalized cross-fade node's body: the base content, then the animator, stateName,
 * normalizedTransitionDuration, layer and normalizedTimeOffset fields with their ports. Update and
 * ApplyModifiedProperties wrap the drawing so typed values persist on the node.
 */
using UnityEditor;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
    [CustomNodeEditor(typeof(TelraFen_AnimatorCrossFadeNode))]
    public class TelraFen_AnimatorCrossFadeNodeEditor : TelraFen_UpdatableNodeEditor
    {

        public override void OnBodyGUI()
        {
            base.OnBodyGUI();

            serializedObject.Update();

            // The string arguments must stay in step with the node's field names, or the property
            // will not be found.
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("animator"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("stateName"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("normalizedTransitionDuration"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("layer"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("normalizedTimeOffset"), true);

            serializedObject.ApplyModifiedProperties();
        }

    }
}
