/*
 * Node body drawer for the int min node, showing a, b and Value with their ports in that order.
 */
using UnityEngine;
using XNode;
using XNodeEditor;
using Caffeine.Flow;

namespace Caffeine.Flow.Nodes.Actions {
    [CustomNodeEditor(typeof(TelraFen_MathfMinNode_v1))]
    public class TelraFen_MathfMinNode_v1Editor : TelraFen_NodeEditor
    {
        public override void OnBodyGUI()
        {
            // Reads the node's current fields before drawing them, since Main overwrites those
            // fields with linked inputs.
            serializedObject.Update();

                                                NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("a"), true);
                            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("b"), true);
                            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("Value"), true);

            serializedObject.ApplyModifiedProperties();
        }

        
    }
}
