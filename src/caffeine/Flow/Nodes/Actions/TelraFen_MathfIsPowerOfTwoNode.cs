/*
 * Exposes Unity's Mathf.IsPowerOfTwo as a node that takes one int and outputs a bool, plus an
 * editor for both fields. The delegate from GetDelegate runs Main on each call, which pulls the
 * input when it is linked and then stores the test result in Value.
 */
using UnityEngine;
using XNode;
using System;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
    [CreateNodeMenu("Flow/Actions/Mathf/Mathf IsPowerOfTwo (value)")]
    public class TelraFen_MathfIsPowerOfTwoNode : TelraFen_Node
    {
        /// <summary>
        /// This input is an int, unlike the float inputs of the other nodes here. With the strict
        /// constraint, only int outputs can connect.
        /// </summary>
        [Input(ShowBackingValue.Unconnected, ConnectionType.Override, TypeConstraint.Strict)]
        public int value;

        [Output] public bool Value;
        /// <summary>
        /// The delegate is typed Func&lt;bool&gt; to match the bool output field.
        /// </summary>
        public Func<bool> OutputValue;

        public override Delegate GetDelegate(string fieldName)
        {
            if (OutputValue == null)
                OutputValue = GetValue;
            return OutputValue;
        }

        public bool GetValue()
        {
            Main();
            return Value;
        }

        public void Main()
        {
            var valuePort = GetInputPort("value").Connection;
            if (valuePort != null)
            {
                value = GetInputValue<int>(nameof(value));
            }

            // For example, 8 gives true and 6 gives false.
            Value = Mathf.IsPowerOfTwo(value);
        }
    }

    [CustomNodeEditor(typeof(TelraFen_MathfIsPowerOfTwoNode))]
    public class TelraFen_MathfIsPowerOfTwoNodeEditor : TelraFen_NodeEditor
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
