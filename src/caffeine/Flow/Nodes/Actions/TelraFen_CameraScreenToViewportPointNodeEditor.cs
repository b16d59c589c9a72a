/*
 * Inspector body for the screen-to-viewport node: base body, then camera, nPosition and Value,
 * with Update before and ApplyModifiedProperties after so edits reach the node.
 */
using UnityEngine;
using XNode;
using XNodeEditor;
using Caffeine.Flow.Nodes.Actions;

namespace Caffeine.Flow.Nodes.Actions
{
    [CustomNodeEditor(typeof(TelraFen_CameraScreenToViewportPointNode))]
    public class TelraFen_CameraScreenToViewportPointNodeEditor : TelraFen_UpdatableNodeEditor
    {
        public override void OnBodyGUI()
        {
            base.OnBodyGUI();
            serializedObject.Update();
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("camera"), true);
            // Drawn through NodeEditorGUILayout so the port's backing-value setting decides
            // whether its value field appears.
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("nPosition"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("Value"), true);
            serializedObject.ApplyModifiedProperties();
        }
    }
}
