/*
 * Exposes Unity's Mathf.LinearToGammaSpace as a node that converts one linear-space float to gamma
 * space, with a matching editor. The delegate from GetDelegate runs Main, which takes the upstream
 * value when the input is linked and the stored field otherwise, then sets Value.
 */
using UnityEngine;
using XNode;
using System;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
    [CreateNodeMenu("Flow/Actions/Mathf/Mathf LinearToGammaSpace (value)")]
    public class TelraFen_MathfLinearToGammaSpaceNode : TelraFen_Node
    {
        [Input(ShowBackingValue.Unconnected, ConnectionType.Override, TypeConstraint.Strict)]
        public float value;

        [Output] public float Value;
        public Func<float> OutputValue;

        public override Delegate GetDelegate(string fieldName)
        {
            if (OutputValue == null)
                OutputValue = GetValue;
            return OutputValue;
        }

        public float GetValue()
        {
            Main();
            return Value;
        }

        public void Main()
        {
            var valuePort = GetInputPort("value").Connection;
            if (valuePort != null)
            {
                // The linked value overwrites the field, so the node keeps it after a disconnect.
                value = GetInputValue<float>(nameof(value));
            }

            // This is the inverse of the GammaToLinearSpace node, so chaining the two returns
            // roughly the starting value.
            Value = Mathf.LinearToGammaSpace(value);
        }
    }

    [CustomNodeEditor(typeof(TelraFen_MathfLinearToGammaSpaceNode))]
    public class TelraFen_MathfLinearToGammaSpaceNodeEditor : TelraFen_NodeEditor
    {
        public override void OnBodyGUI()
        {
            serializedObject.Update();

            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("value"));
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("Value"));

            serializedObject.ApplyModifiedProperties();
        }
    }
}
