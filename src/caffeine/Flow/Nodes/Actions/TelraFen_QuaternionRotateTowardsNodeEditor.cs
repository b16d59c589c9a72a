/*
 * Draws the rotate-towards node's body: the three inputs and the Value output, each through
 * NodeEditorGUILayout so its port handle is drawn beside the field.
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
    [CustomNodeEditor(typeof(TelraFen_QuaternionRotateTowardsNode))]
    public class TelraFen_QuaternionRotateTowardsNodeEditor : TelraFen_NodeEditor
    {
        public override void OnBodyGUI()
        {
            // Refreshing the serialized copy first makes the fields show current values, and
            // ApplyModifiedProperties at the end writes any edits back to the node.
            serializedObject.Update();
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("from"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("to"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("maxDegreesDelta"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("Value"), true);
            serializedObject.ApplyModifiedProperties();
        }
    }
}
