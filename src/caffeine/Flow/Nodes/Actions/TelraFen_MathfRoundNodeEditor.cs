/*
 * Draws the float round node with its single input f above the Value output.
 */
using UnityEngine;
using XNode;
using XNodeEditor;
using Caffeine.Flow;

namespace Caffeine.Flow.Nodes.Actions {
    [CustomNodeEditor(typeof(TelraFen_MathfRoundNode))]
    public class TelraFen_MathfRoundNodeEditor : TelraFen_NodeEditor
    {
        public override void OnBodyGUI()
        {
            serializedObject.Update();

                                                NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("f"), true);
                            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("Value"), true);

            // Saves a typed f back to the node, where Main uses it while f is unlinked.
            serializedObject.ApplyModifiedProperties();
        }

        
    }
}
