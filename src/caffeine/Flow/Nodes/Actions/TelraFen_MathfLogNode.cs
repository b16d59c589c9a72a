/*
 * Exposes Unity's two-argument Mathf.Log as a node that takes f in base p, and adds an editor for
 * f, p and the result. A caller's delegate from GetDelegate runs Main on each call. Main pulls
 * whichever of f and p are linked, keeps typed values for the rest, and sets Value, which GetValue
 * returns.
 */
using UnityEngine;
using XNode;
using System;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
    [CreateNodeMenu("Flow/Actions/Mathf/Mathf Log (f, p)")]
    public class TelraFen_MathfLogNode : TelraFen_Node
    {
        [Input(ShowBackingValue.Unconnected, ConnectionType.Override, TypeConstraint.Strict)]
        public float f;

        /// <summary>
        /// p is the base, and only float sources can link to it.
        /// </summary>
        [Input(ShowBackingValue.Unconnected, ConnectionType.Override, TypeConstraint.Strict)]
        public float p;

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
            var fPort = GetInputPort("f").Connection;
            if (fPort != null)
            {
                f = GetInputValue<float>(nameof(f));
            }

            var pPort = GetInputPort("p").Connection;
            if (pPort != null)
            {
                // After a disconnect, p keeps this pulled value.
                p = GetInputValue<float>(nameof(p));
            }

            // For example, f=8 and p=2 give 3, and f=100 with p=10 gives 2.
            Value = Mathf.Log(f, p);
        }
    }

    [CustomNodeEditor(typeof(TelraFen_MathfLogNode))]
    public class TelraFen_MathfLogNodeEditor : TelraFen_NodeEditor
    {
        public override void OnBodyGUI()
        {
            serializedObject.Update();

            // The fields are drawn in argument order, matching the menu label "Log (f, p)".
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("f"));
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("p"));
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("Value"));

            serializedObject.ApplyModifiedProperties();
        }
    }
}
