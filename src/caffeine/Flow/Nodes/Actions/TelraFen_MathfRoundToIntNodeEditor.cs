/*
 * Node body drawer for the round-to-int node, showing the float input f and then the int Value
 * output.
 */
using UnityEngine;
using XNode;
using XNodeEditor;
using Caffeine.Flow;

namespace Caffeine.Flow.Nodes.Actions {
    [CustomNodeEditor(typeof(TelraFen_MathfRoundToIntNode))]
    public class TelraFen_MathfRoundToIntNodeEditor : TelraFen_NodeEditor
    {
        public override void OnBodyGUI()
        {
            // Refresh first so an f pulled in by Main is what the field shows.
            serializedObject.Update();

                                                NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("f"), true);
                            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("Value"), true);

            serializedObject.ApplyModifiedProperties();
        }

        
    }
}
