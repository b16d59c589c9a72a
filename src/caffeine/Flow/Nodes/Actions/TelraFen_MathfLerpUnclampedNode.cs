/*
 * Exposes Unity's Mathf.LerpUnclamped as a node that blends a toward b by t without limiting t,
 * with an editor for its fields. Each delegate call from GetDelegate runs Main. Main pulls linked
 * inputs, falls back to stored fields for the others, and writes the result to Value for GetValue
 * to return.
 */
using UnityEngine;
using XNode;
using System;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
    [CreateNodeMenu("Flow/Actions/Mathf/Mathf LerpUnclamped (a, b, t)")]
    public class TelraFen_MathfLerpUnclampedNode : TelraFen_Node
    {
        [Input(ShowBackingValue.Unconnected, ConnectionType.Override, TypeConstraint.Strict)]
        public float a;

        [Input(ShowBackingValue.Unconnected, ConnectionType.Override, TypeConstraint.Strict)]
        public float b;

        /// <summary>
        /// t may be any float here, and values outside 0..1 extrapolate past a or b.
        /// </summary>
        [Input(ShowBackingValue.Unconnected, ConnectionType.Override, TypeConstraint.Strict)]
        public float t;

        [Output] public float Value;
        public Func<float> OutputValue;

        public override Delegate GetDelegate(string fieldName)
        {
            // The delegate is cached on the first request and returned for any fieldName.
            if (OutputValue == null)
                OutputValue = GetValue;
            return OutputValue;
        }

        public float GetValue()
        {
            Main();
            return Value;
        }

        public void Main()
        {
            var aPort = GetInputPort("a").Connection;
            if (aPort != null)
            {
                a = GetInputValue<float>(nameof(a));
            }

            var bPort = GetInputPort("b").Connection;
            if (bPort != null)
            {
                b = GetInputValue<float>(nameof(b));
            }

            var tPort = GetInputPort("t").Connection;
            if (tPort != null)
            {
                t = GetInputValue<float>(nameof(t));
            }

            // t is not clamped. For example, a=2, b=6 and t=1.5 extrapolate to 8, t=-1 gives -2,
            // and t=0.25 gives 3, the same as Lerp.
            Value = Mathf.LerpUnclamped(a, b, t);
        }
    }

    [CustomNodeEditor(typeof(TelraFen_MathfLerpUnclampedNode))]
    public class TelraFen_MathfLerpUnclampedNodeEditor : TelraFen_NodeEditor
    {
        public override void OnBodyGUI()
        {
            serializedObject.Update();

            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("a"));
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("b"));
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("t"));
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("Value"));

            serializedObject.ApplyModifiedProperties();
        }
    }
}
