/*
 * Converts hue, saturation and value into a Unity Color and draws the node's fields in the graph
 * editor. A fourth input, hdr, decides whether the result may leave the 0..1 range. Connected
 * input ports override their fields, and unconnected ones leave the field's own value in place.
 * Each call of the delegate from GetDelegate reruns Main through GetValue, so the output reflects
 * the current inputs.
 */
namespace Caffeine.Flow.Nodes.Actions
{
    #region

    using System;
    using UnityEditor;
    using UnityEngine;
    using UnityEngine.Rendering;
    using XNode;
    using XNodeEditor;

    #endregion

    [Node.CreateNodeMenu("Flow/Actions/Color/Color HSVToRGB (H, S, V, hdr)")]
    public class TelraFen_ColorHSVToRGBNode_v1 : TelraFen_Node
    {
        #region Fields

        [Input(typeConstraint = TypeConstraint.Strict, backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override)]
        public float H;

        [Input(typeConstraint = TypeConstraint.Strict, backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override)]
        public float S;

        [Input(typeConstraint = TypeConstraint.Strict, backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override)]
        public float V;

        /// <summary>
        /// Like the other inputs, hdr takes only a bool link and can be edited only while it is
        /// unconnected.
        /// </summary>
        [Input(typeConstraint = TypeConstraint.Strict, backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override)]
        public bool hdr;

        [Output] public Color Value;
        public Func<Color> OutputValue;

        #endregion

        #region Methods

        public override Delegate GetDelegate(string fieldName)
        {
            // The Func is created once and reused for any fieldName, since the node has a single
            // output.
            if (OutputValue == null) OutputValue = GetValue;
            return OutputValue;
        }

        public Color GetValue()
        {
            Main();
            return Value;
        }

        public void Main()
        {
            var H_inPort = GetInputPort("H");
            if (H_inPort.Connection != null) H = GetInputValue("H", 0f);
            var S_inPort = GetInputPort("S");
            if (S_inPort.Connection != null) S = GetInputValue("S", 0f);
            var V_inPort = GetInputPort("V");
            if (V_inPort.Connection != null) V = GetInputValue("V", 0f);
            var hdr_inPort = GetInputPort("hdr");
            // As with H, S and V, a link overwrites the stored hdr, and the field keeps that value
            // after unlinking.
            if (hdr_inPort.Connection != null) hdr = GetInputValue("hdr", false);
            // With S=0 and V=2, hdr true gives (2, 2, 2, 1), while hdr false clamps the channels
            // to (1, 1, 1, 1).
            Value = Color.HSVToRGB(H, S, V, hdr);
        }

        #endregion
    }

    [CustomNodeEditor(typeof(TelraFen_ColorHSVToRGBNode_v1))]
    public class TelraFen_ColorHSVToRGBNode_v1Editor : TelraFen_NodeEditor
    {
        #region Methods

        public override void OnBodyGUI()
        {
            serializedObject.Update();
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("H"));
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("S"));
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("V"));
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("hdr"));
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("Value"));
            serializedObject.ApplyModifiedProperties();
        }

        #endregion
    }
}
