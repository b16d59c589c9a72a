/*
 * Exposes Unity's Vector3.Dot as a flow-graph node, with an editor for lhs, rhs and the result.
 * Asking for the output runs Main, which updates the linked inputs and then stores the product in
 * Value for GetValue to return.
 */
using UnityEngine;
using System;
using XNode;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
    [NodeEditor.CustomNodeEditor(typeof(TelraFen_Vector3DotNode))]
    public class TelraFen_Vector3DotNodeEditor : TelraFen_NodeEditor
    {
        /// <summary>
        /// Each field is drawn from its serialized property by name, so the strings here must match
        /// the field names in the node.
        /// </summary>
        public override void OnBodyGUI()
        {
            serializedObject.Update();
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("lhs"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("rhs"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("Value"), true);
            serializedObject.ApplyModifiedProperties();

        }
    }

    [CreateNodeMenu("Flow/Actions/Vector3/Vector3 Dot (lhs, rhs)")]
    public class TelraFen_Vector3DotNode : TelraFen_Node
    {
        [Input(ShowBackingValue.Unconnected, ConnectionType.Override, TypeConstraint.Strict)] public Vector3 lhs;
        [Input(ShowBackingValue.Unconnected, ConnectionType.Override, TypeConstraint.Strict)] public Vector3 rhs;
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
            NodePort lhsValue = GetInputPort("lhs").Connection;
            if (lhsValue != null)
            {
                lhs = GetInputValue<Vector3>("lhs");
            }
            NodePort rhsValue = GetInputPort("rhs").Connection;
            if (rhsValue != null)
            {
                rhs = GetInputValue<Vector3>("rhs");
            }
            // Sums the products of the components: (1,2,3)·(4,-5,6) = 4 - 10 + 18 = 12. The result
            // is zero for perpendicular vectors and negative when they point more than 90 degrees
            // apart.
            Value = Vector3.Dot(lhs, rhs);



        }
    }
}
