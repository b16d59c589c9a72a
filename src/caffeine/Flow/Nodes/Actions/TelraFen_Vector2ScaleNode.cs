/*
 * Holds both the editor and the node for component-wise vector multiplication. The editor draws a,
 * b and Value against the serialized node. The node multiplies x by x and y by y each time its
 * output delegate is invoked, first pulling linked inputs into a and b.
 */
using UnityEngine;
using System;
using XNode;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
    [NodeEditor.CustomNodeEditor(typeof(TelraFen_Vector2ScaleNode))]
    public class TelraFen_Vector2ScaleNodeEditor : TelraFen_NodeEditor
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

    [CreateNodeMenu("Flow/Actions/Vector2/Vector2 Scale (a, b)")]
    [Serializable]
    public class TelraFen_Vector2ScaleNode : TelraFen_Node
    {
        /// <summary>
        /// Multiple lets several links attach to each input; Connection and GetInputValue read from
        /// the first of them.
        /// </summary>
        [Input(ShowBackingValue.Unconnected, ConnectionType.Multiple, TypeConstraint.Strict)] public Vector2 a;
        [Input(ShowBackingValue.Unconnected, ConnectionType.Multiple, TypeConstraint.Strict)] public Vector2 b;
        [Output] public Vector2 Value;
        
        /// <summary>
        /// Stays null until GetDelegate first runs, then holds the cached delegate.
        /// </summary>
        public Func<Vector2> OutputValue;
        public override Delegate GetDelegate(string fieldName)
        {
            OutputValue ??= GetValue;
            return OutputValue;
        }
        public Vector2 GetValue()
        {
            Main();
            return Value;
        }
    
        public void Main()
        {
            NodePort aValue = GetInputPort("a").Connection;
            if (aValue != null)
            {
                a = GetInputValue<Vector2>("a");
            }
            NodePort bValue = GetInputPort("b").Connection;
            if (bValue != null)
            {
                b = GetInputValue<Vector2>("b");
            }
            // Example: (2,3) scaled by (4,5) gives (8,15).
            Value = Vector2.Scale(a, b);



        }
    }
}
