/*
 * Exposes Unity's Vector3.Max as a flow-graph node whose editor draws lhs, rhs and the result. A
 * read of the output goes through the cached delegate to GetValue, which calls Main so the linked
 * inputs are fetched before the maximum is taken.
 */
using UnityEngine;
using System;
using System.Linq;
using XNode;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
    [NodeEditor.CustomNodeEditor(typeof(TelraFen_Vector3MaxNode))]
    public class TelraFen_Vector3MaxNodeEditor : TelraFen_NodeEditor
    {
        /// <summary>
        /// The names passed to FindProperty must match the node's fields, or FindProperty returns
        /// null.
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

    [CreateNodeMenu("Flow/Actions/Vector3/Vector3 Max (lhs, rhs)")]
    public class TelraFen_Vector3MaxNode : TelraFen_Node
    {
        [Input(ShowBackingValue.Unconnected, ConnectionType.Override, TypeConstraint.Strict)] public Vector3 lhs;
        [Input(ShowBackingValue.Unconnected, ConnectionType.Override, TypeConstraint.Strict)] public Vector3 rhs;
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
            // Each input is read from its link only when linked; otherwise the value set on the
            // node, shown there through ShowBackingValue.Unconnected, is used.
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
            // Takes the larger value per component, not the longer vector: (1,5,-2) and (3,0,-4)
            // give (3,5,-2).
            Value = Vector3.Max(lhs, rhs);



        }
    }
}
