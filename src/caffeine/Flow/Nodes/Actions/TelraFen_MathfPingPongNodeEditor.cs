/*
 * Draws the ping-pong node's t and length inputs and its Value output, in that order, on the node
 * body.
 */
using UnityEngine;
using XNode;
using XNodeEditor;
using Caffeine.Flow;

namespace Caffeine.Flow.Nodes.Actions {
    [CustomNodeEditor(typeof(TelraFen_MathfPingPongNode))]
    public class TelraFen_MathfPingPongNodeEditor : TelraFen_NodeEditor
    {
        public override void OnBodyGUI()
        {
            serializedObject.Update();

                                                NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("t"), true);
                            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("length"), true);
                            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("Value"), true);

            // Applies typed values to the node, where Main reads them for any input left unlinked.
            serializedObject.ApplyModifiedProperties();
        }

        
    }
}
