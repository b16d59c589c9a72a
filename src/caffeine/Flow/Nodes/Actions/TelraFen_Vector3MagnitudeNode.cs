/*
 * Exposes Unity's Vector3.Magnitude as a flow-graph node whose editor draws vector and the result.
 * Reading the output runs Main, which takes vector from its link if there is one and otherwise
 * uses the value set on the node.
 */
using UnityEngine;
using System;
using XNode;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
    [NodeEditor.CustomNodeEditor(typeof(TelraFen_Vector3MagnitudeNode))]
    public class TelraFen_Vector3MagnitudeNodeEditor : TelraFen_NodeEditor
    {
        public override void OnBodyGUI()
        {
            serializedObject.Update();
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("vector"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("Value"), true);
            serializedObject.ApplyModifiedProperties();

        }
    }

    [CreateNodeMenu("Flow/Actions/Vector3/Vector3 Magnitude (vector)")]
    public class TelraFen_Vector3MagnitudeNode : TelraFen_Node
    {
        [Input(ShowBackingValue.Unconnected, ConnectionType.Override, TypeConstraint.Strict)] public Vector3 vector;
        [Output] public float Value;
        
        public Func<float> OutputValue;
        /// <summary>
        /// Any fieldName yields the same cached delegate, since the node has a single output.
        /// </summary>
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
            NodePort vectorValue = GetInputPort("vector").Connection;
            if (vectorValue != null)
            {
                vector = GetInputValue<Vector3>("vector");
            }
            // Gives the length with a square root: (2,3,6) gives 7, since 4 + 9 + 36 = 49. The
            // zero vector gives 0.
            Value = Vector3.Magnitude(vector);



        }
    }
}
