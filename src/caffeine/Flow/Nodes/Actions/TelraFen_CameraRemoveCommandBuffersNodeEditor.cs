/*
 * Inspector body for the remove-by-event node, showing the base body, then the camera field and
 * the evt picker, and committing edits through ApplyModifiedProperties.
 */
using UnityEngine;
using UnityEngine.Rendering;
using XNode;
using XNodeEditor;
using Caffeine.Flow.Nodes.Actions;

namespace Caffeine.Flow.Nodes.Actions
{
    [CustomNodeEditor(typeof(TelraFen_CameraRemoveCommandBuffersNode))]
    public class TelraFen_CameraRemoveCommandBuffersNodeEditor : TelraFen_UpdatableNodeEditor
    {
        public override void OnBodyGUI()
        {
            base.OnBodyGUI();
            serializedObject.Update();
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("camera"), true);
            // evt is drawn here because it has no port that could supply it.
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("evt"), true);
            serializedObject.ApplyModifiedProperties();
        }
    }
}
