/*
 * Draws the next-power-of-two node with its int input value above the Value output.
 */
using UnityEngine;
using XNode;
using XNodeEditor;
using Caffeine.Flow;

namespace Caffeine.Flow.Nodes.Actions {
    [CustomNodeEditor(typeof(TelraFen_MathfNextPowerOfTwoNode))]
    public class TelraFen_MathfNextPowerOfTwoNodeEditor : TelraFen_NodeEditor
    {
        public override void OnBodyGUI()
        {
            serializedObject.Update();

                                                // The strings "value" and "Value" differ only in
                                                // case, so each must match its field name exactly.
                                                NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("value"), true);
                            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("Value"), true);

            serializedObject.ApplyModifiedProperties();
        }

        
    }
}
