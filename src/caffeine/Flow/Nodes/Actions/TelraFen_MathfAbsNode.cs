/*
 * Returns the absolute value of a float input through Mathf.Abs and draws the f and Value fields
 * in the graph editor. A connected f port overrides the stored f, and each call of the delegate
 * from GetDelegate reruns Main via GetValue.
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

    [Node.CreateNodeMenu("Flow/Actions/Mathf/Mathf Abs (f)")]
    public class TelraFen_MathfAbsNode : TelraFen_Node
    {
        #region Fields

        [Input(typeConstraint = TypeConstraint.Strict, backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override)]
        public float f;

        [Output] public float Value;
        public Func<float> OutputValue;

        #endregion

        #region Methods

        public override Delegate GetDelegate(string fieldName)
        {
            // The Func is built once and then returned for any fieldName.
            if (OutputValue == null) OutputValue = GetValue;
            return OutputValue;
        }

        public float GetValue()
        {
            Main();
            return Value;
        }

        public void Main()
        {
            var f_inPort = GetInputPort("f");
            // The link writes into f, so the last pulled value remains after unlinking.
            if (f_inPort.Connection != null) f = GetInputValue("f", 0f);
            // The sign is dropped and the magnitude kept: f=-3.5 gives 3.5, and NaN stays NaN.
            Value = Mathf.Abs(f);
        }

        #endregion
    }

    [CustomNodeEditor(typeof(TelraFen_MathfAbsNode))]
    public class TelraFen_MathfAbsNodeEditor : TelraFen_NodeEditor
    {
        #region Methods

        public override void OnBodyGUI()
        {
            serializedObject.Update();
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("f"));
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("Value"));
            serializedObject.ApplyModifiedProperties();
        }

        #endregion
    }
}
