/*
 * Exposes Unity's Mathf.InverseLerp as a node that reports where value lies between a and b, with
 * an editor for its four fields. Each call of the delegate from GetDelegate runs Main. Main takes
 * any connected input from upstream, leaves unconnected inputs at their typed values, then writes
 * the fraction to Value, which GetValue returns.
 */
using UnityEngine;
using XNode;
using System;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
    [CreateNodeMenu("Flow/Actions/Mathf/Mathf InverseLerp (a, b, value)")]
    public class TelraFen_MathfInverseLerpNode : TelraFen_Node
    {
        /// <summary>
        /// The strict float constraint means only float outputs can link here. A new link overrides
        /// any earlier one.
        /// </summary>
        [Input(ShowBackingValue.Unconnected, ConnectionType.Override, TypeConstraint.Strict)]
        public float a;

        [Input(ShowBackingValue.Unconnected, ConnectionType.Override, TypeConstraint.Strict)]
        public float b;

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
            var aPort = GetInputPort("a").Connection;
            if (aPort != null)
            {
                // The pulled value replaces the serialized a, so it persists after the link is
                // removed.
                a = GetInputValue<float>(nameof(a));
            }

            var bPort = GetInputPort("b").Connection;
            if (bPort != null)
            {
                b = GetInputValue<float>(nameof(b));
            }

            var valuePort = GetInputPort("value").Connection;
            if (valuePort != null)
            {
                value = GetInputValue<float>(nameof(value));
            }

            // This gives a fraction clamped to 0..1. For example, a=10, b=20 and value=15 give
            // 0.5, while value=25 gives 1. A reversed range also works: a=20, b=10 and value=15
            // give 0.5. Equal a and b give 0.
            Value = Mathf.InverseLerp(a, b, value);
        }
    }

    [CustomNodeEditor(typeof(TelraFen_MathfInverseLerpNode))]
    public class TelraFen_MathfInverseLerpNodeEditor : TelraFen_NodeEditor
    {
        public override void OnBodyGUI()
        {
            serializedObject.Update();

            // The fields are drawn in the same order as the menu label: a, b, value, then the
            // result.
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("a"));
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("b"));
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("value"));
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("Value"));

            serializedObject.ApplyModifiedProperties();
        }
    }
}
