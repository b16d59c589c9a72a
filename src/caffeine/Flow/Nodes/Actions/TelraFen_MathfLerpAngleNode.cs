/*
 * Exposes Unity's Mathf.LerpAngle as a node that interpolates between two angles in degrees, with
 * an editor for the inputs and the result. The delegate returned by GetDelegate calls GetValue.
 * GetValue runs Main to refresh the connected inputs and compute Value, then returns Value. Inputs
 * without a link use their stored fields.
 */
using UnityEngine;
using XNode;
using System;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
    [CreateNodeMenu("Flow/Actions/Mathf/Mathf LerpAngle (a, b, t)")]
    public class TelraFen_MathfLerpAngleNode : TelraFen_Node
    {
        [Input(ShowBackingValue.Unconnected, ConnectionType.Override, TypeConstraint.Strict)]
        public float a;

        [Input(ShowBackingValue.Unconnected, ConnectionType.Override, TypeConstraint.Strict)]
        public float b;

        /// <summary>
        /// t is the interpolation factor. LerpAngle clamps it to 0..1.
        /// </summary>
        [Input(ShowBackingValue.Unconnected, ConnectionType.Override, TypeConstraint.Strict)]
        public float t;

        [Output] public float Value;
        public Func<float> OutputValue;

        public override Delegate GetDelegate(string fieldName)
        {
            // A single cached delegate serves every fieldName because Value is the only output.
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

            // This takes the shorter way round the circle. For example, a=350, b=10 and t=0.5 step
            // forward 10 degrees and give 360, where plain Lerp would give 180. The result is not
            // wrapped back into 0..360.
            Value = Mathf.LerpAngle(a, b, t);
        }
    }

    [CustomNodeEditor(typeof(TelraFen_MathfLerpAngleNode))]
    public class TelraFen_MathfLerpAngleNodeEditor : TelraFen_NodeEditor
    {
        public override void OnBodyGUI()
        {
            serializedObject.Update();

            // Property names here are strings, so they must be kept in step with the field names.
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("a"));
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("b"));
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("t"));
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("Value"));

            serializedObject.ApplyModifiedProperties();
        }
    }
}
