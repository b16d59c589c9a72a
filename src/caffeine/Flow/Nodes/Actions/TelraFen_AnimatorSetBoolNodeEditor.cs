/*
 * Draws the name-based SetBool node: the base body, then animator, nName and value. They are drawn
 * between Update and ApplyModifiedProperties so that inline edits persist on the node.
 */
using UnityEditor;
using UnityEngine;
using XNode;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
    [CustomNodeEditor(typeof(TelraFen_AnimatorSetBoolNode))]
    public class TelraFen_AnimatorSetBoolNodeEditor : TelraFen_UpdatableNodeEditor
    {
        public override void OnBodyGUI() {
            base.OnBodyGUI();
            this.serializedObject.Update();

            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("animator"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("nName"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("value"), true);

            this.serializedObject.ApplyModifiedProperties();
        }
    }
}
