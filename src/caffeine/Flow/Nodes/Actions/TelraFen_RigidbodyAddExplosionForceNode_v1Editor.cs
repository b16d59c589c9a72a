/*
 * Draws the body of the explosion node without a mode: the base updatable-node body, then
 * rigidbody and the four force inputs with their ports.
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
    [CustomNodeEditor(typeof(TelraFen_RigidbodyAddExplosionForceNode_v1))]
    public class TelraFen_RigidbodyAddExplosionForceNode_v1Editor : TelraFen_UpdatableNodeEditor {
        public override void OnBodyGUI()
        {
            base.OnBodyGUI();
            // Update pulls the node's current state after the base body is drawn;
            // ApplyModifiedProperties at the end saves edits to any of the five fields.
            serializedObject.Update();
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("rigidbody"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("explosionForce"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("explosionPosition"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("explosionRadius"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("upwardsModifier"), true);
            serializedObject.ApplyModifiedProperties();
        }
    }
}
