/*
 * Exposes Unity's Mathf.Max for two floats as a node with inputs a and b, and adds an editor that
 * draws both inputs and the result. The delegate from GetDelegate runs Main on every call. Main
 * takes each linked input from upstream, uses typed values otherwise, and stores the larger one in
 * Value for GetValue to return.
 */
using UnityEngine;
using XNode;
using System;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
    [CreateNodeMenu("Flow/Actions/Mathf/Mathf Max (a, b)")]
    public class TelraFen_MathfMaxNode : TelraFen_Node
    {
        [Input(ShowBackingValue.Unconnected, ConnectionType.Override, TypeConstraint.Strict)]
        public float a;

        /// <summary>
        /// Only float outputs may link to b, and a new link replaces any existing one.
        /// </summary>
        [Input(ShowBackingValue.Unconnected, ConnectionType.Override, TypeConstraint.Strict)]
        public float b;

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
                // The pulled value replaces the serialized a, so it persists after unlinking.
                a = GetInputValue<float>(nameof(a));
            }

            var bPort = GetInputPort("b").Connection;
            if (bPort != null)
            {
                b = GetInputValue<float>(nameof(b));
            }

            // For example, a=-3 and b=2 give 2, and equal inputs give that same value.
            Value = Mathf.Max(a, b);
        }
    }

    [CustomNodeEditor(typeof(TelraFen_MathfMaxNode))]
    public class TelraFen_MathfMaxNodeEditor : TelraFen_NodeEditor
    {
        public override void OnBodyGUI()
        {
            // This syncs the serialized values before drawing, and the closing call writes user
            // edits back.
            serializedObject.Update();

            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("a"));
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("b"));
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("Value"));

            serializedObject.ApplyModifiedProperties();
        }
    }
}
