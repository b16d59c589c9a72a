/*
 * Inspector body for the remove-all node: the base body followed by the camera field, wrapped in
 * Update and ApplyModifiedProperties so edits stay in sync with the node.
 */
using UnityEngine;
using XNode;
using XNodeEditor;
using Caffeine.Flow.Nodes.Actions;

namespace Caffeine.Flow.Nodes.Actions
{
    [CustomNodeEditor(typeof(TelraFen_CameraRemoveAllCommandBuffersNode))]
    public class TelraFen_CameraRemoveAllCommandBuffersNodeEditor : TelraFen_UpdatableNodeEditor
    {
        public override void OnBodyGUI()
        {
            base.OnBodyGUI();
            serializedObject.Update();
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("camera"), true);
            serializedObject.ApplyModifiedProperties();
        }
    }
}
