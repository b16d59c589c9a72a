/*
 * Draws the id-based SetFloat node: the base body, then animator, id and value. Drawing happens
 * between Update and ApplyModifiedProperties so that typed values are stored on the node.
 */
using UnityEditor;
using UnityEngine;
using XNode;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
    [CustomNodeEditor(typeof(TelraFen_AnimatorSetFloatNode_v2))]
    public class TelraFen_AnimatorSetFloatNode_v2Editor : TelraFen_UpdatableNodeEditor
    {
        public override void OnBodyGUI() {
            base.OnBodyGUI();
            this.serializedObject.Update();

            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("animator"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("id"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("value"), true);

            this.serializedObject.ApplyModifiedProperties();
        }
    }
}
