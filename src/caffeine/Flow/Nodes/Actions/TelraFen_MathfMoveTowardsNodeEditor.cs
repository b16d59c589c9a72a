/*
 * Editor drawer for the move-towards node. It lays out current, target, maxDelta and Value in that
 * order and saves edits back to the node.
 */
using UnityEngine;
using XNode;
using XNodeEditor;
using Caffeine.Flow;

namespace Caffeine.Flow.Nodes.Actions {
    [CustomNodeEditor(typeof(TelraFen_MathfMoveTowardsNode))]
    public class TelraFen_MathfMoveTowardsNodeEditor : TelraFen_NodeEditor
    {
        public override void OnBodyGUI()
        {
            // Update before drawing so the values Main copied from linked ports are the ones
            // shown.
            serializedObject.Update();

                                                NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("current"), true);
                            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("target"), true);
                            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("maxDelta"), true);
                            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("Value"), true);

            serializedObject.ApplyModifiedProperties();
        }

        
    }
}
