using System;
using UnityEngine;
using XNode;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
    [CreateNodeMenu("Flow/Actions/Mathf/Mathf Ceil (f)")]
    public class TelraFen_MathfCeilNode : TelraFen_Node
    {
        [Input(ShowBackingValue.Unconnected, ConnectionType.Multiple, typeConstraint = TypeConstraint.Strict, backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override)] public float f;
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
            NodePort fPort = GetInputPort("f");
            if (fPort.Connection != null)
            {
                f = GetInputValue<float>("f", default);
            }
            Value = Mathf.Ceil(f);
        }
    }

#if UNITY_EDITOR
    [CustomNodeEditor(typeof(TelraFen_MathfCeilNode))]
    public class TelraFen_MathfCeilNodeEditor : TelraFen_NodeEditor
    {
        public override void OnBodyGUI()
        {
            serializedObject.Update();
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("f"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("Value"), true);
            serializedObject.ApplyModifiedProperties();
        }
    }
#endif
}
