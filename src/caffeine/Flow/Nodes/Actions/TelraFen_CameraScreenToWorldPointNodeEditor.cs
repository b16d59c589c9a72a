/*
 * Inspector body for the screen-to-world node: base body, then camera, nPosition, the eye picker
 * and Value, wrapped in Update and ApplyModifiedProperties so the displayed values are current and
 * edits are saved.
 */
using UnityEngine;
using UnityEngine.Rendering;
using XNode;
using XNodeEditor;
using Caffeine.Flow.Nodes.Actions;

namespace Caffeine.Flow.Nodes.Actions
{
    [CustomNodeEditor(typeof(TelraFen_CameraScreenToWorldPointNode))]
    public class TelraFen_CameraScreenToWorldPointNodeEditor : TelraFen_UpdatableNodeEditor
    {
        public override void OnBodyGUI()
        {
            base.OnBodyGUI();
            serializedObject.Update();
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("camera"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("nPosition"), true);
            // eye has no port, so this field is the only way to change it.
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("eye"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("Value"), true);
            serializedObject.ApplyModifiedProperties();
        }
    }
}
