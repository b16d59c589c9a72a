/*
 * Editor body for the eye-aware WorldToScreenPoint node. It draws the base body, then the camera,
 * position, eye and result fields. The Update and apply calls around them keep the node and the
 * fields in step.
 */
using UnityEngine;
using XNode;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
    [CustomNodeEditor(typeof(TelraFen_CameraWorldToScreenPointNode))]
    public class TelraFen_CameraWorldToScreenPointNodeEditor : TelraFen_UpdatableNodeEditor
    {
        public override void OnBodyGUI()
        {
            base.OnBodyGUI();

            // Update serialized object's representation
            serializedObject.Update();

            // Elements 
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("camera"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("nPosition"), true);
            // eye is a plain field, not a port, so this is where it is chosen.
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("eye"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("Value"), true);

            // Apply property modifications
            serializedObject.ApplyModifiedProperties();
        }
    }
}
