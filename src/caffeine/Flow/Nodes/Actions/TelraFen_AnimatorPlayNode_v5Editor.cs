/*
 * Draws the single-argument play node's body: the base content, then the animator and
 * stateNameHash fields. Drawing happens between Update and ApplyModifiedProperties so that edits
 * are written back.
 */
using UnityEditor;
using UnityEngine;
using XNode;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
    [CustomNodeEditor(typeof(TelraFen_AnimatorPlayNode_v5))]
    public class TelraFen_AnimatorPlayNode_v5Editor : TelraFen_UpdatableNodeEditor
    {
        public override void OnBodyGUI() {
            base.OnBodyGUI();
            this.serializedObject.Update();

            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("animator"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("stateNameHash"), true);

            this.serializedObject.ApplyModifiedProperties();
        }
    }
}
