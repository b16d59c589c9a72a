/*
 * Editor body for the v4 node: it draws the base body, then the animator, hash, duration, layer
 * and offset fields with their ports. Update and ApplyModifiedProperties bracket the drawing so
 * edits reach the node asset.
 */
using UnityEditor;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
    [CustomNodeEditor(typeof(TelraFen_AnimatorCrossFadeInFixedTimeNode_v4))]
    public class TelraFen_AnimatorCrossFadeInFixedTimeNode_v4Editor : TelraFen_UpdatableNodeEditor
    {

        public override void OnBodyGUI()
        {
            base.OnBodyGUI();

            // Refreshes the serialized copy so values changed by Main or elsewhere show as current
            // before drawing.
            serializedObject.Update();

            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("animator"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("stateHashName"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("fixedTransitionDuration"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("layer"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("fixedTimeOffset"), true);

            serializedObject.ApplyModifiedProperties();
        }

    }
}
