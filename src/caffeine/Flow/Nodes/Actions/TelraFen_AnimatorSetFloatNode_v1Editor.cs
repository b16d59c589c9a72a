/*
 * Draws the damped SetFloat node: the base body, then animator, nName, value, dampTime and
 * deltaTime. They are drawn between Update and ApplyModifiedProperties so that edits to any of the
 * five fields are kept.
 */
using UnityEditor;
using UnityEngine;
using XNode;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
    [CustomNodeEditor(typeof(TelraFen_AnimatorSetFloatNode_v1))]
    public class TelraFen_AnimatorSetFloatNode_v1Editor : TelraFen_UpdatableNodeEditor
    {
        public override void OnBodyGUI() {
            base.OnBodyGUI();
            this.serializedObject.Update();

            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("animator"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("nName"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("value"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("dampTime"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("deltaTime"), true);

            this.serializedObject.ApplyModifiedProperties();
        }
    }
}
