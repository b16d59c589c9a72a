/*
 * Exposes Unity's Vector2.SqrMagnitude as a flow-graph node whose editor draws the input a and the
 * output Value. Reading the output runs Main, which takes a from its link when one exists and
 * otherwise uses the value typed into the node.
 */
using UnityEngine;
using System;
using XNode;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
    [NodeEditor.CustomNodeEditor(typeof(TelraFen_Vector2SqrMagnitudeNode))]
    public class TelraFen_Vector2SqrMagnitudeNodeEditor : TelraFen_NodeEditor
    {
        public override void OnBodyGUI()
        {
            serializedObject.Update();
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("a"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("Value"), true);
            serializedObject.ApplyModifiedProperties();

        }
    }

    [CreateNodeMenu("Flow/Actions/Vector2/Vector2 SqrMagnitude (a)")]
    public class TelraFen_Vector2SqrMagnitudeNode : TelraFen_Node
    {
        [Input(ShowBackingValue.Unconnected, ConnectionType.Override, TypeConstraint.Strict)] public Vector2 a;
        [Output] public float Value;
        
        public Func<float> OutputValue;
        public override Delegate GetDelegate(string fieldName)
        {
            OutputValue ??= GetValue;
            return OutputValue;
        }
        public float GetValue()
        {
            Main();
            return Value;
        }
    
        public void Main()
        {
            // Connection is null when no link is attached, so the serialized field a is used as
            // the input.
            NodePort aValue = GetInputPort("a").Connection;
            if (aValue != null)
            {
                a = GetInputValue<Vector2>("a");
            }
            // Gives the squared length without a square root: a = (3,4) gives 25, not 5.
            Value = Vector2.SqrMagnitude(a);



        }
    }
}
