using System;
using UnityEngine;
using XNode;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
    [CreateNodeMenu("Flow/Actions/Mathf/Mathf ClosestPowerOfTwo (value)")]
    public class TelraFen_MathfClosestPowerOfTwoNode : TelraFen_Node
    {
        [Input(ShowBackingValue.Unconnected, ConnectionType.Multiple, typeConstraint = TypeConstraint.Strict, backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override)] public int value;
        [Output] public int Value;
        public Func<int> OutputValue;
        public override Delegate GetDelegate(string fieldName)
        {
            if (OutputValue == null) OutputValue = GetValue;
            return OutputValue;
        }
        public int GetValue () {
            Main();
            return Value;
        }
        public void Main()
        {
            NodePort valuePort = GetInputPort("value");
            if (valuePort.Connection != null)
            {
                value = GetInputValue<int>("value", default);
            }
            Value = Mathf.ClosestPowerOfTwo(value);
        }
    }

#if UNITY_EDITOR
    [CustomNodeEditor(typeof(TelraFen_MathfClosestPowerOfTwoNode))]
    public class TelraFen_MathfClosestPowerOfTwoNodeEditor : TelraFen_NodeEditor
    {
        public override void OnBodyGUI()
        {
            serializedObject.Update();
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("value"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("Value"), true);
            serializedObject.ApplyModifiedProperties();
        }
    }
#endif
}
