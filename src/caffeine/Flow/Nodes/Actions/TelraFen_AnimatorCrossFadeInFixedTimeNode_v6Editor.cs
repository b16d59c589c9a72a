/*
 * Draws the v6 node body after the base content: the animator port plus the stateHashName and
 * fixedTransitionDuration fields, each drawn through NodeEditorGUILayout so port handles appear
 * beside them.
 */
using UnityEditor;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
    [CustomNodeEditor(typeof(TelraFen_AnimatorCrossFadeInFixedTimeNode_v6))]
    public class TelraFen_AnimatorCrossFadeInFixedTimeNode_v6Editor : TelraFen_UpdatableNodeEditor
    {

        public override void OnBodyGUI()
        {
            base.OnBodyGUI();

            serializedObject.Update();

            // The animator appears only as a port handle, because its backing value is never
            // displayed.
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("animator"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("stateHashName"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("fixedTransitionDuration"), true);

            serializedObject.ApplyModifiedProperties();
        }

    }
}
