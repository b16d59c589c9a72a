/*
 * Draws the bone rotation node: the base body, then animator, humanBoneId and rotation, between
 * Update and ApplyModifiedProperties. humanBoneId has no port, so it can only be set here.
 */
using UnityEditor;
using UnityEngine;
using XNode;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
    [CustomNodeEditor(typeof(TelraFen_AnimatorSetBoneLocalRotationNode))]
    public class TelraFen_AnimatorSetBoneLocalRotationNodeEditor : TelraFen_UpdatableNodeEditor
    {
        public override void OnBodyGUI() {
            base.OnBodyGUI();
            this.serializedObject.Update();

            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("animator"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("humanBoneId"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("rotation"), true);

            this.serializedObject.ApplyModifiedProperties();
        }
    }
}
