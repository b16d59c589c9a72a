using System;
using UnityEngine;
using XNode;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
    [CreateNodeMenu("Flow/Actions/Mathf/Mathf Clamp (value, min, max)")]
    public class TelraFen_MathfClampNode : TelraFen_Node
    {
        [Input(ShowBackingValue.Unconnected, ConnectionType.Multiple, typeConstraint = TypeConstraint.Strict, backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override)] public float value;
        [Input(ShowBackingValue.Unconnected, ConnectionType.Multiple, typeConstraint = TypeConstraint.Strict, backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override)] public float min;
        [Input(ShowBackingValue.Unconnected, ConnectionType.Multiple, typeConstraint = TypeConstraint.Strict, backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override)] public float max;
        [Output] public float Value;
        public Func<float> OutputValue;
        public override Delegate GetDelegate(string fieldName)
        {
            if (OutputValue == null) OutputValue = GetValue;
            return OutputValue;
        }
        public float GetValue () {
            Main();
            return Value;
        }
        public void Main()
        {
            NodePort valuePort = GetInputPort("value");
            if (valuePort.Connection != null)
            {
                value = GetInputValue<float>("value", default);
            }
            NodePort minPort = GetInputPort("min");
            if (minPort.Connection != null)
            {
                min = GetInputValue<float>("min", default);
            }
            NodePort maxPort = GetInputPort("max");
            if (maxPort.Connection != null)
            {
                max = GetInputValue<float>("max", default);
            }
            Value = Mathf.Clamp(value, min, max);
        }
    }

#if UNITY_EDITOR
    [CustomNodeEditor(typeof(TelraFen_MathfClampNode))]
    public class TelraFen_MathfClampNodeEditor : TelraFen_NodeEditor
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
