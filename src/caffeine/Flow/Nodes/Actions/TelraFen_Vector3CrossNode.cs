/*
 * Exposes Unity's Vector3.Cross as a flow-graph node, with an editor for lhs, rhs and the result.
 * Each read of the output calls Main through the cached delegate. Inputs with a link are fetched
 * from it, and the rest keep the values set on the node.
 */
using UnityEngine;
using System;
using XNode;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
    [NodeEditor.CustomNodeEditor(typeof(TelraFen_Vector3CrossNode))]
    public class TelraFen_Vector3CrossNodeEditor : TelraFen_NodeEditor
    {
        public override void OnBodyGUI()
        {
            serializedObject.Update();
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("lhs"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("rhs"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("Value"), true);
            serializedObject.ApplyModifiedProperties();

        }
    }

    [CreateNodeMenu("Flow/Actions/Vector3/Vector3 Cross (lhs, rhs)")]
    public class TelraFen_Vector3CrossNode : TelraFen_Node
    {
        /// <summary>
        /// ConnectionType.Override lets each input hold one link, with a new one replacing the old.
        /// TypeConstraint.Strict accepts only Vector3 outputs.
        /// </summary>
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
            // Order matters: (1,0,0) × (0,1,0) gives (0,0,1), and swapping lhs and rhs gives
            // (0,0,-1). Parallel inputs give the zero vector.
            Value = Vector3.Cross(lhs, rhs);



        }
    }
}
