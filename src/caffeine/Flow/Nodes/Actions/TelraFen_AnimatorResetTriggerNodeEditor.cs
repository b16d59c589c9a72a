/*
 * Draws the name-based reset-trigger node: the base body, then the animator and nName fields.
 * Update runs before drawing and ApplyModifiedProperties after it, so inline edits to nName reach
 * the node.
 */
using UnityEditor;
using UnityEngine;
using XNode;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
    [CustomNodeEditor(typeof(TelraFen_AnimatorResetTriggerNode))]
    public class TelraFen_AnimatorResetTriggerNodeEditor : TelraFen_UpdatableNodeEditor
    {
        public override void OnBodyGUI() {
            base.OnBodyGUI();
            this.serializedObject.Update();

            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("animator"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("nName"), true);

            this.serializedObject.ApplyModifiedProperties();
        }
    }
}
