/*
 * Editor drawer for the power node, showing base f, exponent p, then the Value output.
 */
using UnityEngine;
using XNode;
using XNodeEditor;
using Caffeine.Flow;

namespace Caffeine.Flow.Nodes.Actions {
    [CustomNodeEditor(typeof(TelraFen_MathfPowNode))]
    public class TelraFen_MathfPowNodeEditor : TelraFen_NodeEditor
    {
        public override void OnBodyGUI()
        {
            // Refresh so values Main pulled from linked ports appear in the fields.
            serializedObject.Update();

                                                NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("f"), true);
                            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("p"), true);
                            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("Value"), true);

            // Writes edits to f and p back, so Main uses them while those inputs are unlinked.
            serializedObject.ApplyModifiedProperties();
        }

        
    }
}
