/*
 * Exposes Unity's Vector3.Lerp as a flow-graph node, with an editor for a, b, t and the result. A
 * read of the output calls Main through the delegate from GetDelegate. Main refreshes each of the
 * three inputs from its link when one exists, then blends a toward b.
 */
using UnityEngine;
using System;
using XNode;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
    [NodeEditor.CustomNodeEditor(typeof(TelraFen_Vector3LerpNode))]
    public class TelraFen_Vector3LerpNodeEditor : TelraFen_NodeEditor
    {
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

    [CreateNodeMenu("Flow/Actions/Vector3/Vector3 Lerp (a, b, t)")]
    public class TelraFen_Vector3LerpNode : TelraFen_Node
    {
        [Input(ShowBackingValue.Unconnected, ConnectionType.Override, TypeConstraint.Strict)] public Vector3 a;
        [Input(ShowBackingValue.Unconnected, ConnectionType.Override, TypeConstraint.Strict)] public Vector3 b;
        /// <summary>
        /// t is a float port, so with TypeConstraint.Strict only float outputs can be linked to it.
        /// </summary>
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
            // Connection is null while the port is unlinked, which leaves the field as it was set
            // on the node.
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
            NodePort tValue = GetInputPort("t").Connection;
            if (tValue != null)
            {
                t = GetInputValue<float>("t");
            }
            // t is clamped to [0, 1]: with a = (0,0,0) and b = (10,0,0), t 0.25 gives (2.5,0,0),
            // and t 1.5 gives (10,0,0), not (15,0,0).
            Value = Vector3.Lerp(a, b, t);



        }
    }
}
