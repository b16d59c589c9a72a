/*
 * Exposes Unity's Vector3.ClampMagnitude as a flow-graph node whose editor draws vector, maxLength
 * and the result. A read of the output goes through the delegate from GetDelegate into GetValue
 * and Main, which refresh each linked input before clamping.
 */
using UnityEngine;
using System;
using XNode;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
    [NodeEditor.CustomNodeEditor(typeof(TelraFen_Vector3ClampMagnitudeNode))]
    public class TelraFen_Vector3ClampMagnitudeNodeEditor : TelraFen_NodeEditor
    {
        public override void OnBodyGUI()
        {
            serializedObject.Update();
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("vector"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("maxLength"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("Value"), true);
            serializedObject.ApplyModifiedProperties();

        }
    }

    [CreateNodeMenu("Flow/Actions/Vector3/Vector3 ClampMagnitude (vector, maxLength)")]
    public class TelraFen_Vector3ClampMagnitudeNode : TelraFen_Node
    {
        [Input(ShowBackingValue.Unconnected, ConnectionType.Override, TypeConstraint.Strict)] public Vector3 vector;
        /// <summary>
        /// With ShowBackingValue.Unconnected the field can be edited on the node only while no link
        /// is attached; once it is linked, Main replaces it with the linked value.
        /// </summary>
        [Input(ShowBackingValue.Unconnected, ConnectionType.Override, TypeConstraint.Strict)] public float maxLength;
        [Output] public Vector3 Value;
        
        public Func<Vector3> OutputValue;
        public override Delegate GetDelegate(string fieldName)
        {
            OutputValue ??= GetValue;
            return OutputValue;
        }
        public Vector3 GetValue()
        {
            Main();
            return Value;
        }
    
        public void Main()
        {
            NodePort vectorValue = GetInputPort("vector").Connection;
            if (vectorValue != null)
            {
                vector = GetInputValue<Vector3>("vector");
            }
            NodePort maxLengthValue = GetInputPort("maxLength").Connection;
            if (maxLengthValue != null)
            {
                maxLength = GetInputValue<float>("maxLength");
            }
            // Vectors longer than maxLength are scaled down to that length, and shorter ones pass
            // unchanged: (6,8,0) with maxLength 5 gives (3,4,0), and with maxLength 20 it stays
            // (6,8,0).
            Value = Vector3.ClampMagnitude(vector, maxLength);



        }
    }
}
