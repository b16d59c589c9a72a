/*
 * Exposes Unity's Vector3.Distance as a flow-graph node whose editor draws a, b and the result.
 * GetValue runs Main and returns Value, so the output field shows the last distance computed.
 */
using UnityEngine;
using System;
using XNode;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
    [NodeEditor.CustomNodeEditor(typeof(TelraFen_Vector3DistanceNode))]
    public class TelraFen_Vector3DistanceNodeEditor : TelraFen_NodeEditor
    {
        public override void OnBodyGUI()
        {
            serializedObject.Update();
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("a"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("b"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("Value"), true);
            serializedObject.ApplyModifiedProperties();

        }
    }

    [CreateNodeMenu("Flow/Actions/Vector3/Vector3 Distance (a, b)")]
    public class TelraFen_Vector3DistanceNode : TelraFen_Node
    {
        [Input(ShowBackingValue.Unconnected, ConnectionType.Override, TypeConstraint.Strict)] public Vector3 a;
        [Input(ShowBackingValue.Unconnected, ConnectionType.Override, TypeConstraint.Strict)] public Vector3 b;
        [Output] public float Value;
        
        /// <summary>
        /// OutputValue is kept in a field so GetDelegate builds the delegate once; later requests
        /// for any output name return the same instance.
        /// </summary>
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
            // An input without a link keeps the value set on the node, so an unlinked b acts as a
            // constant.
            NodePort aValue = GetInputPort("a").Connection;
            if (aValue != null)
            {
                a = GetInputValue<Vector3>("a");
            }
            NodePort bValue = GetInputPort("b").Connection;
            if (bValue != null)
            {
                b = GetInputValue<Vector3>("b");
            }
            // Gives the Euclidean distance, which is the same in either order: a = (1,2,3) and b =
            // (4,6,3) give 5.
            Value = Vector3.Distance(a, b);



        }
    }
}
