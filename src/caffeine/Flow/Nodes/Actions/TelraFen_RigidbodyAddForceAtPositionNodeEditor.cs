/*
 * Draws the force-at-position node: the base updatable-node body, then rigidbody, force, nPosition
 * and the mode dropdown.
 */
using UnityEngine;
using XNode;
using XNodeEditor;
using Caffeine.Flow;
using Caffeine.Flow.Nodes;
using Caffeine.Flow.Nodes.Actions;
using Sirenix.OdinInspector;
using Sirenix.OdinInspector.Editor;
using Sirenix.Utilities.Editor;
using Sirenix.Utilities;
using UnityEditor;

namespace Caffeine.Flow.Nodes.Actions
{
    [CustomNodeEditor(typeof(TelraFen_RigidbodyAddForceAtPositionNode))]
    public class TelraFen_RigidbodyAddForceAtPositionNodeEditor : TelraFen_UpdatableNodeEditor {
        public override void OnBodyGUI()
        {
            base.OnBodyGUI();
            // Update before drawing shows the node's current values; ApplyModifiedProperties
            // afterwards saves edits made through the four fields.
            serializedObject.Update();
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("rigidbody"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("force"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("nPosition"), true);
            // mode has no port, so this dropdown is the only way to set it.
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("mode"), true);
            serializedObject.ApplyModifiedProperties();
        }
    }
}
