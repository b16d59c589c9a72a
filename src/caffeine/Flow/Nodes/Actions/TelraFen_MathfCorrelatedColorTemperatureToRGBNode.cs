using System;
using UnityEngine;
using XNode;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
    [CreateNodeMenu("Flow/Actions/Mathf/Mathf CorrelatedColorTemperatureToRGB (kelvin)")]
    public class TelraFen_MathfCorrelatedColorTemperatureToRGBNode : TelraFen_Node
    {
        [Input(ShowBackingValue.Unconnected, ConnectionType.Multiple, typeConstraint = TypeConstraint.Strict, backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override)] public float kelvin;
        [Output] public Color Value;
        public Func<Color> OutputValue;
        public override Delegate GetDelegate(string fieldName)
        {
            if (OutputValue == null) OutputValue = GetValue;
            return OutputValue;
        }
        public Color GetValue () {
            Main();
            return Value;
        }
        public void Main()
        {
            NodePort kelvinPort = GetInputPort("kelvin");
            if (kelvinPort.Connection != null)
            {
                kelvin = GetInputValue<float>("kelvin", default);
            }
            Value = Mathf.CorrelatedColorTemperatureToRGB(kelvin);
        }
    }

#if UNITY_EDITOR
    [CustomNodeEditor(typeof(TelraFen_MathfCorrelatedColorTemperatureToRGBNode))]
    public class TelraFen_MathfCorrelatedColorTemperatureToRGBNodeEditor : TelraFen_NodeEditor
    {
        public override void OnBodyGUI()
        {
            serializedObject.Update();
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("kelvin"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("Value"), true);
            serializedObject.ApplyModifiedProperties();
        }
    }
#endif
}
