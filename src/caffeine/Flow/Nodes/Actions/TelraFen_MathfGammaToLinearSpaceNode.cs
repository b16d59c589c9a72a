/*
 * Exposes Unity's Mathf.GammaToLinearSpace as a node that turns one gamma-space float into its
 * linear-space value, with a matching editor. Calling the delegate from GetDelegate runs Main,
 * which reads the upstream value when the input is connected and otherwise uses the stored field.
 */
using UnityEngine;
using XNode;
using System;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
    [CreateNodeMenu("Flow/Actions/Mathf/Mathf GammaToLinearSpace (value)")]
    public class TelraFen_MathfGammaToLinearSpaceNode : TelraFen_Node
    {
        [Input(ShowBackingValue.Unconnected, ConnectionType.Override, TypeConstraint.Strict)]
        public float value;

        [Output] public float Value;
        public Func<float> OutputValue;

        public override Delegate GetDelegate(string fieldName)
        {
            // This caches one delegate, because the node has a single output that it can return
            // for any fieldName.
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
                value = GetInputValue<float>(nameof(value));
            }

            // The result is stored in Value before GetValue returns it, so the drawn output field
            // shows the latest evaluation.
            Value = Mathf.GammaToLinearSpace(value);
        }
    }

    [CustomNodeEditor(typeof(TelraFen_MathfGammaToLinearSpaceNode))]
    public class TelraFen_MathfGammaToLinearSpaceNodeEditor : TelraFen_NodeEditor
    {
        public override void OnBodyGUI()
        {
            serializedObject.Update();

            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("value"));
            // The output is drawn after the input, so the node body reads as input first and
            // result second.
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("Value"));

            serializedObject.ApplyModifiedProperties();
        }
    }
}
