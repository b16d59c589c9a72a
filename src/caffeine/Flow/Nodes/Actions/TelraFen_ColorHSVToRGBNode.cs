/*
 * Converts hue, saturation and value into a Unity Color and draws the node's fields in the graph
 * editor. A connected input port overrides its field; otherwise the field's own value is used.
 * Every call of the delegate from GetDelegate goes through GetValue, which reruns Main and returns
 * the Value it just set.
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

    [Node.CreateNodeMenu("Flow/Actions/Color/Color HSVToRGB (H, S, V)")]
    public class TelraFen_ColorHSVToRGBNode : TelraFen_Node
    {
        #region Fields

        /// <summary>
        /// Strict typing allows only float links, Override keeps one link per port, and the field
        /// can be edited only while it is unconnected.
        /// </summary>
        [Input(typeConstraint = TypeConstraint.Strict, backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override)]
        public float H;

        [Input(typeConstraint = TypeConstraint.Strict, backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override)]
        public float S;

        [Input(typeConstraint = TypeConstraint.Strict, backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override)]
        public float V;

        [Output] public Color Value;
        public Func<Color> OutputValue;

        #endregion

        #region Methods

        public override Delegate GetDelegate(string fieldName)
        {
            // fieldName is not consulted: one Func is made on the first request and returned for
            // every output.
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
            // A connected port overwrites H itself, so after unlinking the field keeps the last
            // value pulled in.
            if (H_inPort.Connection != null) H = GetInputValue("H", 0f);
            var S_inPort = GetInputPort("S");
            if (S_inPort.Connection != null) S = GetInputValue("S", 0f);
            var V_inPort = GetInputPort("V");
            if (V_inPort.Connection != null) V = GetInputValue("V", 0f);
            // The inputs are 0..1 fractions: H=0, S=1, V=1 gives red (1, 0, 0, 1), and H=0.5 gives
            // cyan.
            Value = Color.HSVToRGB(H, S, V);
        }

        #endregion
    }

    [CustomNodeEditor(typeof(TelraFen_ColorHSVToRGBNode))]
    public class TelraFen_ColorHSVToRGBNodeEditor : TelraFen_NodeEditor
    {
        #region Methods

        public override void OnBodyGUI()
        {
            serializedObject.Update();
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("H"));
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("S"));
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("V"));
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("Value"));
            serializedObject.ApplyModifiedProperties();
        }

        #endregion
    }
}
