/*
 * Returns the absolute value of an int input through the integer overload of Mathf.Abs and draws
 * the fields in the graph editor. A connected value port overrides the stored field, and each call
 * of the delegate from GetDelegate reruns Main via GetValue.
 */
namespace Caffeine.Flow.Nodes.Actions
{
    #region

    using System;
    using UnityEditor;
    using UnityEngine;
    using UnityEngine.Rendering;
    using XNode;
    using XNodeEditor;

    #endregion

    [Node.CreateNodeMenu("Flow/Actions/Mathf/Mathf Abs (value)")]
    public class TelraFen_MathfAbsNode_v1 : TelraFen_Node
    {
        #region Fields

        [Input(typeConstraint = TypeConstraint.Strict, backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override)]
        public int value;

        /// <summary>
        /// Value is an output field separate from the lowercase input value. The two names differ
        /// only in case, and the property lookups depend on that difference.
        /// </summary>
        [Output] public int Value;
        public Func<int> OutputValue;

        #endregion

        #region Methods

        public override Delegate GetDelegate(string fieldName)
        {
            if (OutputValue == null) OutputValue = GetValue;
            return OutputValue;
        }

        public int GetValue()
        {
            Main();
            return Value;
        }

        public void Main()
        {
            var value_inPort = GetInputPort("value");
            if (value_inPort.Connection != null) value = GetInputValue("value", 0);
            // -7 gives 7 and 0 stays 0. int.MinValue has no positive int, and Math.Abs, which this
            // overload goes through, throws OverflowException for it.
            Value = Mathf.Abs(value);
        }

        #endregion
    }

    [CustomNodeEditor(typeof(TelraFen_MathfAbsNode_v1))]
    public class TelraFen_MathfAbsNode_v1Editor : TelraFen_NodeEditor
    {
        #region Methods

        public override void OnBodyGUI()
        {
            serializedObject.Update();
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("value"));
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("Value"));
            serializedObject.ApplyModifiedProperties();
        }

        #endregion
    }
}
