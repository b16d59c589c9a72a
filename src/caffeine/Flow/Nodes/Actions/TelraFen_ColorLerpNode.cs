/*
 * Blends between two colours by a factor t with Color.Lerp and draws the node's a, b, t and Value
 * fields in the graph editor. Each connected input overrides its stored field, and unconnected
 * ones use the field as set in the node. The delegate from GetDelegate reruns Main through
 * GetValue on every call.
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

    [Node.CreateNodeMenu("Flow/Actions/Color/Color Lerp (a, b, t)")]
    public class TelraFen_ColorLerpNode : TelraFen_Node
    {
        #region Fields

        [Input(typeConstraint = TypeConstraint.Strict, backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override)]
        public Color a;

        [Input(typeConstraint = TypeConstraint.Strict, backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override)]
        public Color b;

        [Input(typeConstraint = TypeConstraint.Strict, backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override)]
        public float t;

        [Output] public Color Value;
        public Func<Color> OutputValue;

        #endregion

        #region Methods

        public override Delegate GetDelegate(string fieldName)
        {
            // One Func is cached on the first request and handed back for any fieldName.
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
            var a_inPort = GetInputPort("a");
            // A connected a is copied into the field, so the field keeps the last pulled colour if
            // the link is later removed.
            if (a_inPort.Connection != null) a = GetInputValue("a", default(Color));
            var b_inPort = GetInputPort("b");
            if (b_inPort.Connection != null) b = GetInputValue("b", default(Color));
            var t_inPort = GetInputPort("t");
            if (t_inPort.Connection != null) t = GetInputValue("t", 0f);
            // t is clamped to 0..1 and all four channels blend: with a=(0,0,0,1) and b=(1,1,1,1),
            // t=0.25 gives (0.25, 0.25, 0.25, 1), and t=1.5 gives b.
            Value = Color.Lerp(a, b, t);
        }

        #endregion
    }

    [CustomNodeEditor(typeof(TelraFen_ColorLerpNode))]
    public class TelraFen_ColorLerpNodeEditor : TelraFen_NodeEditor
    {
        #region Methods

        public override void OnBodyGUI()
        {
            serializedObject.Update();
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("a"));
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("b"));
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("t"));
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("Value"));
            serializedObject.ApplyModifiedProperties();
        }

        #endregion
    }
}
