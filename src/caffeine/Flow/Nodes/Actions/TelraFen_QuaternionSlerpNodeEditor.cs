/*
 * Draws the Slerp node's body, listing a, b, t and the Value output in that order with their
 * ports.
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
    [CustomNodeEditor(typeof(TelraFen_QuaternionSlerpNode))]
    public class TelraFen_QuaternionSlerpNodeEditor : TelraFen_NodeEditor
    {
        public override void OnBodyGUI()
        {
            // Calling Update before drawing and ApplyModifiedProperties after keeps the inline
            // fields in step with the node and saves edits made here.
            serializedObject.Update();
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("a"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("b"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("t"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("Value"), true);
            serializedObject.ApplyModifiedProperties();
        }
    }
}
