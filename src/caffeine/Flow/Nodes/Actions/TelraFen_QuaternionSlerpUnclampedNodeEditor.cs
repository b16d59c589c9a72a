/*
 * Draws the SlerpUnclamped node's body with a, b, t and the Value output, each with its port.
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
    [CustomNodeEditor(typeof(TelraFen_QuaternionSlerpUnclampedNode))]
    public class TelraFen_QuaternionSlerpUnclampedNodeEditor : TelraFen_NodeEditor
    {
        public override void OnBodyGUI()
        {
            // Update pulls the node's current serialized state before the fields are drawn, and
            // ApplyModifiedProperties stores any edits once all four are drawn.
            serializedObject.Update();
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("a"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("b"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("t"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("Value"), true);
            serializedObject.ApplyModifiedProperties();
        }
    }
}
