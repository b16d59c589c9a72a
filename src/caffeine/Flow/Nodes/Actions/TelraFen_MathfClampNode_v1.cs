using System;
using UnityEngine;
using XNode;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
    [CreateNodeMenu("Flow/Actions/Mathf/Mathf Clamp Int (value, min, max)")]
    public class TelraFen_MathfClampNode_v1 : TelraFen_Node
    {
        [Input(ShowBackingValue.Unconnected, ConnectionType.Multiple, typeConstraint = TypeConstraint.Strict, backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override)] public int value;
        [Input(ShowBackingValue.Unconnected, ConnectionType.Multiple, typeConstraint = TypeConstraint.Strict, backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override)] public int min;
        [Input(ShowBackingValue.Unconnected, ConnectionType.Multiple, typeConstraint = TypeConstraint.Strict, backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override)] public int max;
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
            NodePort minPort = GetInputPort("min");
            if (minPort.Connection != null)
            {
                min = GetInputValue<int>("min", default);
            }
            NodePort maxPort = GetInputPort("max");
            if (maxPort.Connection != null)
            {
                max = GetInputValue<int>("max", default);
            }
            Value = Mathf.Clamp(value, min, max);
        }
    }

#if UNITY_EDITOR
    [CustomNodeEditor(typeof(TelraFen_MathfClampNode_v1))]
    public class TelraFen_MathfClampNode_v1Editor : TelraFen_NodeEditor
    {
        public override void OnBodyGUI()
        {
            serializedObject.Update();
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("value"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("min"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("max"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("Value"), true);
            serializedObject.ApplyModifiedProperties();
        }
    }
#endif
}
