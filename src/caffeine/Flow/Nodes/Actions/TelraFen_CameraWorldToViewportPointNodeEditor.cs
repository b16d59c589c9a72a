/*
 * Editor drawing for the eye-aware WorldToViewportPoint node body. It shows the base body, then
 * the camera, position, eye and result fields, between an Update and an apply so that edits
 * persist on the node.
 */
using UnityEngine;
using XNode;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
    [CustomNodeEditor(typeof(TelraFen_CameraWorldToViewportPointNode))]
    public class TelraFen_CameraWorldToViewportPointNodeEditor : TelraFen_UpdatableNodeEditor
    {
        public override void OnBodyGUI()
        {
            base.OnBodyGUI();

            // Update serialized object's representation
            serializedObject.Update();

            // Elements 
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("camera"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("nPosition"), true);
            // The only place to change eye, because it is not a port.
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("eye"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("Value"), true);

            // Apply property modifications
            serializedObject.ApplyModifiedProperties();
        }
    }
}
