/*
 * Draws the explosion-force node: the base updatable-node body, then the rigidbody port, the four
 * numeric and vector inputs, and the mode dropdown, in the order the call takes them.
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
    [CustomNodeEditor(typeof(TelraFen_RigidbodyAddExplosionForceNode))]
    public class TelraFen_RigidbodyAddExplosionForceNodeEditor : TelraFen_UpdatableNodeEditor {
        public override void OnBodyGUI()
        {
            base.OnBodyGUI();
            // Update runs after the base body and before these fields so they show current values;
            // ApplyModifiedProperties afterwards writes back any edit made here.
            serializedObject.Update();
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("rigidbody"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("explosionForce"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("explosionPosition"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("explosionRadius"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("upwardsModifier"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("mode"), true);
            serializedObject.ApplyModifiedProperties();
        }
    }
}
