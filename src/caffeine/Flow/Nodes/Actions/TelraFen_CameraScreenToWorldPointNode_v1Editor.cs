/*
 * Draws the ScreenToWorldPoint node body in the editor. The base body comes first, then the
 * camera, position and result fields. A serialized-object refresh comes before the fields and an
 * apply after them, so edits made in the fields are written back to the node.
 */
using UnityEngine;
using XNode;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
    [CustomNodeEditor(typeof(TelraFen_CameraScreenToWorldPointNode_v1))]
    public class TelraFen_CameraScreenToWorldPointNode_v1Editor : TelraFen_UpdatableNodeEditor
    {
        public override void OnBodyGUI()
        {
            base.OnBodyGUI();

            // Update serialized object's representation
            serializedObject.Update();

            // Elements 
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("camera"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("nPosition"), true);
            // FindProperty looks fields up by name, so renaming a field on the node makes this
            // lookup return null.
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("Value"), true);

            // Apply property modifications
            serializedObject.ApplyModifiedProperties();
        }
    }
}
