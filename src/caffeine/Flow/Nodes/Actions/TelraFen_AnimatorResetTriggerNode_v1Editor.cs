/*
 * Draws the id-based reset-trigger node: the base body, then the animator and id fields. They are
 * drawn between Update and ApplyModifiedProperties so that a typed id is kept on the node.
 */
using UnityEditor;
using UnityEngine;
using XNode;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
    [CustomNodeEditor(typeof(TelraFen_AnimatorResetTriggerNode_v1))]
    public class TelraFen_AnimatorResetTriggerNode_v1Editor : TelraFen_UpdatableNodeEditor
    {
        public override void OnBodyGUI() {
            base.OnBodyGUI();
            this.serializedObject.Update();

            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("animator"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("id"), true);

            this.serializedObject.ApplyModifiedProperties();
        }
    }
}
