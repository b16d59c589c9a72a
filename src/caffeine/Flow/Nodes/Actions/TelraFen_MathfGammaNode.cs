/*
 * Wraps Unity's Mathf.Gamma as a flow graph node that has three float inputs and one float output,
 * and adds an editor that draws those fields. A caller gets the delegate from GetDelegate. Each
 * call to that delegate runs Main, which refreshes every connected input from upstream, stores the
 * Mathf.Gamma result in Value and then returns it. An input with no link keeps the value typed
 * into the node.
 */
using UnityEngine;
using XNode;
using System;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
    [CreateNodeMenu("Flow/Actions/Mathf/Mathf Gamma (value, absmax, gamma)")]
    public class TelraFen_MathfGammaNode : TelraFen_Node
    {
        /// <summary>
        /// While unconnected, each input shows its own editable field. It accepts a single link,
        /// and a new link replaces the old one, and only float sources can connect.
        /// </summary>
        [Input(ShowBackingValue.Unconnected, ConnectionType.Override, TypeConstraint.Strict)]
        public float value;

        [Input(ShowBackingValue.Unconnected, ConnectionType.Override, TypeConstraint.Strict)]
        public float absmax;

        [Input(ShowBackingValue.Unconnected, ConnectionType.Override, TypeConstraint.Strict)]
        public float gamma;

        [Output] public float Value;
        public Func<float> OutputValue;

        public override Delegate GetDelegate(string fieldName)
        {
            // The delegate is built once and then reused, so later calls return the same delegate
            // whatever fieldName is asked for.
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
            // This string must match the field name. After a rename this lookup would no longer
            // find the port, even though the nameof call below follows the new name.
            var valuePort = GetInputPort("value").Connection;
            if (valuePort != null)
            {
                // This overwrites the serialized field, so once the link is removed the node keeps
                // the last pulled value until someone edits it.
                value = GetInputValue<float>(nameof(value));
            }

            var absmaxPort = GetInputPort("absmax").Connection;
            if (absmaxPort != null)
            {
                absmax = GetInputValue<float>(nameof(absmax));
            }

            var gammaPort = GetInputPort("gamma").Connection;
            if (gammaPort != null)
            {
                gamma = GetInputValue<float>(nameof(gamma));
            }

            Value = Mathf.Gamma(value, absmax, gamma);
        }
    }

    [CustomNodeEditor(typeof(TelraFen_MathfGammaNode))]
    public class TelraFen_MathfGammaNodeEditor : TelraFen_NodeEditor
    {
        public override void OnBodyGUI()
        {
            // This reads the current serialized values first so the fields drawn below are not
            // stale, and ApplyModifiedProperties at the end writes any edits back.
            serializedObject.Update();

            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("value"));
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("absmax"));
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("gamma"));
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("Value"));

            serializedObject.ApplyModifiedProperties();
        }
    }
}
