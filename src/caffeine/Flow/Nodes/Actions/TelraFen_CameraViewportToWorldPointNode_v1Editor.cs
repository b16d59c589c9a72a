/*
 * Editor body for the single-argument ViewportToWorldPoint node. It draws the base body, then the
 * camera, position and result fields, and writes edits back through ApplyModifiedProperties.
 */
using UnityEngine;
using XNode;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
    [CustomNodeEditor(typeof(TelraFen_CameraViewportToWorldPointNode_v1))]
    public class TelraFen_CameraViewportToWorldPointNode_v1Editor : TelraFen_UpdatableNodeEditor
    {
        public override void OnBodyGUI()
        {
            base.OnBodyGUI();

            // Update serialized object's representation
            serializedObject.Update();

            // Elements 
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("camera"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("nPosition"), true);
            // Value is drawn after the inputs so the computed result appears last in the node.
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("Value"), true);

            // Apply property modifications
            serializedObject.ApplyModifiedProperties();
        }
    }
}
