/*
 * Exposes Unity's Mathf.Log10 as a node taking one float f, with an editor for f and the result.
 * Each call of the delegate from GetDelegate runs Main, which refreshes f from a linked source and
 * stores the logarithm in Value.
 */
using UnityEngine;
using XNode;
using System;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
    [CreateNodeMenu("Flow/Actions/Mathf/Mathf Log10 (f)")]
    public class TelraFen_MathfLog10Node : TelraFen_Node
    {
        [Input(ShowBackingValue.Unconnected, ConnectionType.Override, TypeConstraint.Strict)]
        public float f;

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
            var fPort = GetInputPort("f").Connection;
            if (fPort != null)
            {
                // This replaces the serialized f with the upstream value.
                f = GetInputValue<float>(nameof(f));
            }

            // This is the base-10 log, so f=1000 gives 3. An f of 0 gives negative infinity and a
            // negative f gives NaN, and either value passes on to downstream nodes.
            Value = Mathf.Log10(f);
        }
    }

    [CustomNodeEditor(typeof(TelraFen_MathfLog10Node))]
    public class TelraFen_MathfLog10NodeEditor : TelraFen_NodeEditor
    {
        public override void OnBodyGUI()
        {
            serializedObject.Update();

            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("f"));
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("Value"));

            serializedObject.ApplyModifiedProperties();
        }
    }
}
