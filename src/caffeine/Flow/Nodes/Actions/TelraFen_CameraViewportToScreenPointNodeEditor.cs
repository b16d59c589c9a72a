/*
 * Editor drawing for the ViewportToScreenPoint node body. It shows the camera, position and result
 * fields below whatever the base editor draws, and applies any edits back to the node.
 */
using UnityEngine;
using XNode;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
    [CustomNodeEditor(typeof(TelraFen_CameraViewportToScreenPointNode))]
    public class TelraFen_CameraViewportToScreenPointNodeEditor : TelraFen_UpdatableNodeEditor
    {
        public override void OnBodyGUI()
        {
            base.OnBodyGUI();

            // Update serialized object's representation
            serializedObject.Update();

            // Elements 
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("camera"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("nPosition"), true);
            // Update runs before drawing, so this shows the result that Main last stored on the
            // node.
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("Value"), true);

            // Apply property modifications
            serializedObject.ApplyModifiedProperties();
        }
    }
}
