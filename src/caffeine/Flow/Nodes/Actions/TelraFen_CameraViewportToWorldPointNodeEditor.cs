/*
 * Draws the body of the eye-aware ViewportToWorldPoint node: first the base body, then the camera,
 * position, eye and result fields. The draw is wrapped in an Update and ApplyModifiedProperties
 * pair, so edits reach the node.
 */
using UnityEngine;
using XNode;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
    [CustomNodeEditor(typeof(TelraFen_CameraViewportToWorldPointNode))]
    public class TelraFen_CameraViewportToWorldPointNodeEditor : TelraFen_UpdatableNodeEditor
    {
        public override void OnBodyGUI()
        {
            base.OnBodyGUI();

            // Update serialized object's representation
            serializedObject.Update();

            // Elements 
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("camera"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("nPosition"), true);
            // eye has no port, so this field is the only place it can be changed.
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("eye"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("Value"), true);

            // Apply property modifications
            serializedObject.ApplyModifiedProperties();
        }
    }
}
