/*
 * Editor body for the collider ClosestPoint node. It draws the base body, then the collider,
 * position and result fields. An Update before the fields and an apply after them keep the node
 * and the fields in step.
 */
using UnityEngine;
using XNode;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
    [CustomNodeEditor(typeof(TelraFen_ColliderClosestPointNode))]
    public class TelraFen_ColliderClosestPointNodeEditor : TelraFen_UpdatableNodeEditor
    {
        public override void OnBodyGUI()
        {
            base.OnBodyGUI();

            // Update serialized object's representation
            serializedObject.Update();

            // Elements 
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("collider"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("nPosition"), true);
            // The name must match the node's lowercase value field, or FindProperty returns null.
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("value"), true);

            // Apply property modifications
            serializedObject.ApplyModifiedProperties();
        }
    }
}
