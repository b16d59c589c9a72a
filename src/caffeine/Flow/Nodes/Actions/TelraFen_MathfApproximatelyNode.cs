/*
 * Tests whether two floats are nearly equal with Mathf.Approximately and outputs the answer as a
 * bool, drawing the a, b and Value fields in the graph editor. Connected a or b ports override the
 * stored fields. Each call of the delegate from GetDelegate reruns Main via GetValue, so the
 * comparison uses the current inputs.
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

    [Node.CreateNodeMenu("Flow/Actions/Mathf/Mathf Approximately (a, b)")]
    public class TelraFen_MathfApproximatelyNode : TelraFen_Node
    {
        #region Fields

        [Input(typeConstraint = TypeConstraint.Strict, backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override)]
        public float a;

        [Input(typeConstraint = TypeConstraint.Strict, backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override)]
        public float b;

        [Output] public bool Value;
        public Func<bool> OutputValue;

        #endregion

        #region Methods

        public override Delegate GetDelegate(string fieldName)
        {
            // One Func, built on the first request, is returned for any fieldName.
            if (OutputValue == null) OutputValue = GetValue;
            return OutputValue;
        }

        public bool GetValue()
        {
            Main();
            return Value;
        }

        public void Main()
        {
            var a_inPort = GetInputPort("a");
            if (a_inPort.Connection != null) a = GetInputValue("a", 0f);
            var b_inPort = GetInputPort("b");
            if (b_inPort.Connection != null) b = GetInputValue("b", 0f);
            // The tolerance scales with the larger magnitude at about a millionth of it: 1 and
            // 1.0000001 compare equal, 1 and 1.00001 do not, while 1000 and 1000.0005 do.
            Value = Mathf.Approximately(a, b);
        }

        #endregion
    }

    [CustomNodeEditor(typeof(TelraFen_MathfApproximatelyNode))]
    public class TelraFen_MathfApproximatelyNodeEditor : TelraFen_NodeEditor
    {
        #region Methods

        public override void OnBodyGUI()
        {
            serializedObject.Update();
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("a"));
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("b"));
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("Value"));
            serializedObject.ApplyModifiedProperties();
        }

        #endregion
    }
}
