/*
 * Custom editor for the int max node. It draws a, b and Value in that order on the node body, each
 * with its port handle.
 */
using UnityEngine;
using XNode;
using XNodeEditor;
using Caffeine.Flow;

namespace Caffeine.Flow.Nodes.Actions {
    [CustomNodeEditor(typeof(TelraFen_MathfMaxNode_v1))]
    public class TelraFen_MathfMaxNode_v1Editor : TelraFen_NodeEditor
    {
        public override void OnBodyGUI()
        {
            // Refresh first so the fields show values Main may have written into the node.
            serializedObject.Update();

                                                NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("a"), true);
                            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("b"), true);
                            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("Value"), true);

            serializedObject.ApplyModifiedProperties();
        }

        
    }
}
