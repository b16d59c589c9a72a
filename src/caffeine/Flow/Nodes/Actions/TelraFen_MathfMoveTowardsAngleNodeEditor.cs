/*
 * Draws the body of the angle-stepping node. It shows current, target and maxDelta as editable
 * inputs and then the Value output, between a refresh of the serialized state and a write-back of
 * edits.
 */
using UnityEngine;
using XNode;
using XNodeEditor;
using Caffeine.Flow;

namespace Caffeine.Flow.Nodes.Actions {
    [CustomNodeEditor(typeof(TelraFen_MathfMoveTowardsAngleNode))]
    public class TelraFen_MathfMoveTowardsAngleNodeEditor : TelraFen_NodeEditor
    {
        public override void OnBodyGUI()
        {
            serializedObject.Update();

                                                NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("current"), true);
                            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("target"), true);
                            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("maxDelta"), true);
                            // Value is drawn last so its output port sits below the three inputs.
                            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("Value"), true);

            serializedObject.ApplyModifiedProperties();
        }

        
    }
}
