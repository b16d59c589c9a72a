/*
 * Draws the v3 cross-fade node body in the graph editor: the base body first, then one port-aware
 * field per input, syncing the serialized node before drawing and writing edits back afterwards.
 */
using UnityEditor;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
    [CustomNodeEditor(typeof(TelraFen_AnimatorCrossFadeInFixedTimeNode_v3))]
    public class TelraFen_AnimatorCrossFadeInFixedTimeNode_v3Editor : TelraFen_UpdatableNodeEditor
    {

        public override void OnBodyGUI()
        {
            base.OnBodyGUI();

            serializedObject.Update();

            // These property names are strings and must match the node's field names exactly. The
            // call order sets the on-screen order of the ports.
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("animator"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("stateName"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("fixedTransitionDuration"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("layer"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("fixedTimeOffset"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("normalizedTransitionTime"), true);

            serializedObject.ApplyModifiedProperties();
        }

    }
}
