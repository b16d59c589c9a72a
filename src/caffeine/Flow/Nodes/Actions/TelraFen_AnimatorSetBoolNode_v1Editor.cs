/*
 * Draws the id-based SetBool node: the base body, then animator, id and value. Drawing sits
 * between Update and ApplyModifiedProperties so that edits are written back to the node.
 */
using UnityEditor;
using UnityEngine;
using XNode;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
    [CustomNodeEditor(typeof(TelraFen_AnimatorSetBoolNode_v1))]
    public class TelraFen_AnimatorSetBoolNode_v1Editor : TelraFen_UpdatableNodeEditor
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
