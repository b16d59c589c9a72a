/*
 * Draws the lens-shift node body: the base body first, then the camera and Value fields.
 */
using UnityEngine;
using XNode;
using XNodeEditor;
using Caffeine.Flow.Nodes.Actions;

namespace Caffeine.Flow.Nodes.Actions
{
    [CustomNodeEditor(typeof(TelraFen_CameraGetGateFittedLensShiftNode))]
    public class TelraFen_CameraGetGateFittedLensShiftNodeEditor : TelraFen_UpdatableNodeEditor
    {
        public override void OnBodyGUI()
        {
            base.OnBodyGUI();
            // Update pulls current values before drawing and ApplyModifiedProperties writes edits
            // back; without either, the fields show stale data or lose changes.
            serializedObject.Update();
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("camera"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("Value"), true);
            serializedObject.ApplyModifiedProperties();
        }
    }
}
