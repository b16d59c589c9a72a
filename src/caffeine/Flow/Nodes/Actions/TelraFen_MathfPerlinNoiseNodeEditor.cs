/*
 * Node body drawer for the Perlin noise node. It shows the x and y inputs and then the Value
 * output, and applies edits back to the node at the end.
 */
using UnityEngine;
using XNode;
using XNodeEditor;
using Caffeine.Flow;

namespace Caffeine.Flow.Nodes.Actions {
    [CustomNodeEditor(typeof(TelraFen_MathfPerlinNoiseNode))]
    public class TelraFen_MathfPerlinNoiseNodeEditor : TelraFen_NodeEditor
    {
        public override void OnBodyGUI()
        {
            // Sync from the node first so the values pulled in by Main show up.
            serializedObject.Update();

                                                NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("x"), true);
                            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("y"), true);
                            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("Value"), true);

            serializedObject.ApplyModifiedProperties();
        }

        
    }
}
