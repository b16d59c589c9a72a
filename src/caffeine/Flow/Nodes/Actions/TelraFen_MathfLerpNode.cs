/*
 * Exposes Unity's Mathf.Lerp as a node that blends a toward b by t, and adds an editor that draws
 * all four fields. Calling the delegate from GetDelegate runs Main. Main fetches each linked input
 * from upstream, keeps typed values for the rest, and stores the blend in Value, which GetValue
 * returns.
 */
using UnityEngine;
using XNode;
using System;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
    [CreateNodeMenu("Flow/Actions/Mathf/Mathf Lerp (a, b, t)")]
    public class TelraFen_MathfLerpNode : TelraFen_Node
    {
        [Input(ShowBackingValue.Unconnected, ConnectionType.Override, TypeConstraint.Strict)]
        public float a;

        [Input(ShowBackingValue.Unconnected, ConnectionType.Override, TypeConstraint.Strict)]
        public float b;

        /// <summary>
        /// A new link to t replaces the old one, and when t has no link, its field is editable on
        /// the node.
        /// </summary>
        [Input(ShowBackingValue.Unconnected, ConnectionType.Override, TypeConstraint.Strict)]
        public float t;

        [Output] public float Value;
        public Func<float> OutputValue;

        public override Delegate GetDelegate(string fieldName)
        {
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
                // Assigning to the field means a later disconnect leaves this pulled value in
                // place.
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

            // For example, a=2, b=6 and t=0.25 give 3. Because t is clamped to 0..1, t=1.5 gives 6
            // and t=-1 gives 2.
            Value = Mathf.Lerp(a, b, t);
        }
    }

    [CustomNodeEditor(typeof(TelraFen_MathfLerpNode))]
    public class TelraFen_MathfLerpNodeEditor : TelraFen_NodeEditor
    {
        public override void OnBodyGUI()
        {
            // Update runs before drawing and ApplyModifiedProperties after it, so edits made here
            // reach the node.
            serializedObject.Update();

            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("a"));
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("b"));
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("t"));
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("Value"));

            serializedObject.ApplyModifiedProperties();
        }
    }
}
