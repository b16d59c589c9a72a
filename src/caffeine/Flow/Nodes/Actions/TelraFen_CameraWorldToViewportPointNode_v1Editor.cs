/*
 * Draws the single-argument WorldToViewportPoint node body. It shows the base body, then the
 * camera, position and result fields, and applies any edits back to the node.
 */
using UnityEngine;
using XNode;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
    [CustomNodeEditor(typeof(TelraFen_CameraWorldToViewportPointNode_v1))]
    public class TelraFen_CameraWorldToViewportPointNode_v1Editor : TelraFen_UpdatableNodeEditor
    {
        public override void OnBodyGUI()
        {
            base.OnBodyGUI();

            // Update serialized object's representation
            serializedObject.Update();

            // Elements 
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("camera"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("nPosition"), true);
            // FindProperty matches field names exactly, so this string must follow any rename of
            // Value.
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("Value"), true);

            // Apply property modifications
            serializedObject.ApplyModifiedProperties();
        }
    }
}
