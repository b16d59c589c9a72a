using System;
using UnityEngine;
using XNode;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
    [CreateNodeMenu("Flow/Actions/Mathf/Mathf Atan2 (y, x)")]
    public class TelraFen_MathfAtan2Node : TelraFen_Node
    {
        [Input(ShowBackingValue.Unconnected, ConnectionType.Multiple, typeConstraint = TypeConstraint.Strict, backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override)] public float y;
        [Input(ShowBackingValue.Unconnected, ConnectionType.Multiple, typeConstraint = TypeConstraint.Strict, backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override)] public float x;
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
            NodePort yPort = GetInputPort("y");
            if (yPort.Connection != null)
            {
                y = GetInputValue<float>("y", default);
            }
            NodePort xPort = GetInputPort("x");
            if (xPort.Connection != null)
            {
                x = GetInputValue<float>("x", default);
            }
            Value = Mathf.Atan2(y, x);
        }
    }

#if UNITY_EDITOR
    [CustomNodeEditor(typeof(TelraFen_MathfAtan2Node))]
    public class TelraFen_MathfAtan2NodeEditor : TelraFen_NodeEditor
    {
        public override void OnBodyGUI()
        {
            serializedObject.Update();
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("y"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("x"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("Value"), true);
            serializedObject.ApplyModifiedProperties();
        }
    }
#endif
}
