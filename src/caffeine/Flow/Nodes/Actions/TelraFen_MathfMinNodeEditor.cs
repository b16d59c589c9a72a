/*
 * Draws the float min node's body in the graph, with fields a, b and Value from top to bottom in
 * that order.
 */
using UnityEngine;
using XNode;
using XNodeEditor;
using Caffeine.Flow;

namespace Caffeine.Flow.Nodes.Actions {
    [CustomNodeEditor(typeof(TelraFen_MathfMinNode))]
    public class TelraFen_MathfMinNodeEditor : TelraFen_NodeEditor
    {
        public override void OnBodyGUI()
        {
            serializedObject.Update();

                                                NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("a"), true);
                            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("b"), true);
                            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("Value"), true);

            // Without this write-back, values typed into a or b would not reach the node that Main
            // reads.
            serializedObject.ApplyModifiedProperties();
        }

        
    }
}
