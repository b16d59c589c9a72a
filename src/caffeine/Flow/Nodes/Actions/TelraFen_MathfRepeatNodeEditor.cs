/*
 * Draws the repeat node body, with t and length as inputs and Value as output, read from and
 * written back to the node's serialized fields.
 */
using UnityEngine;
using XNode;
using XNodeEditor;
using Caffeine.Flow;

namespace Caffeine.Flow.Nodes.Actions {
    [CustomNodeEditor(typeof(TelraFen_MathfRepeatNode))]
    public class TelraFen_MathfRepeatNodeEditor : TelraFen_NodeEditor
    {
        public override void OnBodyGUI()
        {
            // Pick up field values that Main may have replaced with linked inputs.
            serializedObject.Update();

                                                NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("t"), true);
                            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("length"), true);
                            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("Value"), true);

            serializedObject.ApplyModifiedProperties();
        }

        
    }
}
