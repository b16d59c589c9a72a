/*
 * Exposes Unity's one-argument Mathf.Log, the natural logarithm, as a node with a single float
 * input and an editor. The delegate from GetDelegate runs Main on each call, which refreshes f
 * from a linked source and stores the result in Value.
 */
using UnityEngine;
using XNode;
using System;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
    [CreateNodeMenu("Flow/Actions/Mathf/Mathf Log (f)")]
    public class TelraFen_MathfLogNode_v1 : TelraFen_Node
    {
        [Input(ShowBackingValue.Unconnected, ConnectionType.Override, TypeConstraint.Strict)]
        public float f;

        [Output] public float Value;
        public Func<float> OutputValue;

        public override Delegate GetDelegate(string fieldName)
        {
            // The delegate is built on first use and returned for any fieldName.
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
                f = GetInputValue<float>(nameof(f));
            }

            // This is the natural log, so f=1 gives 0. Unlike the two-input Log node, there is no
            // base input.
            Value = Mathf.Log(f);
        }
    }

    [CustomNodeEditor(typeof(TelraFen_MathfLogNode_v1))]
    public class TelraFen_MathfLogNode_v1Editor : TelraFen_NodeEditor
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
