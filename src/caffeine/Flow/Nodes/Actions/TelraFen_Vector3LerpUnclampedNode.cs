/*
 * Exposes Unity's Vector3.LerpUnclamped as a flow-graph node, with an editor for a, b, t and the
 * result. GetDelegate hands out one cached Func. Calling it runs Main, which pulls the linked
 * inputs, computes the blend and stores it in Value before GetValue returns it.
 */
using UnityEngine;
using System;
using XNode;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
    [NodeEditor.CustomNodeEditor(typeof(TelraFen_Vector3LerpUnclampedNode))]
    public class TelraFen_Vector3LerpUnclampedNodeEditor : TelraFen_NodeEditor
    {
        /// <summary>
        /// Update and ApplyModifiedProperties wrap the drawing so that edits made in the fields are
        /// written back to the node.
        /// </summary>
        public override void OnBodyGUI()
        {
            serializedObject.Update();
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("a"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("b"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("t"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("Value"), true);
            serializedObject.ApplyModifiedProperties();

        }
    }

    [CreateNodeMenu("Flow/Actions/Vector3/Vector3 LerpUnclamped (a, b, t)")]
    public class TelraFen_Vector3LerpUnclampedNode : TelraFen_Node
    {
        [Input(ShowBackingValue.Unconnected, ConnectionType.Override, TypeConstraint.Strict)] public Vector3 a;
        [Input(ShowBackingValue.Unconnected, ConnectionType.Override, TypeConstraint.Strict)] public Vector3 b;
        [Input(ShowBackingValue.Unconnected, ConnectionType.Override, TypeConstraint.Strict)] public float t;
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
            // t is read like the vectors: from its link when there is one, and otherwise from the
            // value on the node.
            NodePort tValue = GetInputPort("t").Connection;
            if (tValue != null)
            {
                t = GetInputValue<float>("t");
            }
            // Unlike Lerp, t is not limited to [0, 1], so the result can pass either end: with a =
            // (0,0,0) and b = (10,0,0), t 1.5 gives (15,0,0) and t -0.5 gives (-5,0,0).
            Value = Vector3.LerpUnclamped(a, b, t);



        }
    }
}
