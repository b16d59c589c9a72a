/*
 * Blends or extrapolates between two colours with Color.LerpUnclamped, where t may fall outside
 * 0..1, and draws the node's fields in the graph editor. Each connected input overrides its stored
 * field, and unconnected inputs use the field as set in the node. Calls of the delegate from
 * GetDelegate rerun Main via GetValue, so each read recomputes Value.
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

    [Node.CreateNodeMenu("Flow/Actions/Color/Color LerpUnclamped (a, b, t)")]
    public class TelraFen_ColorLerpUnclampedNode : TelraFen_Node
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
            // The cached Func is built only once and serves every fieldName.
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
            if (a_inPort.Connection != null) a = GetInputValue("a", default(Color));
            var b_inPort = GetInputPort("b");
            if (b_inPort.Connection != null) b = GetInputValue("b", default(Color));
            var t_inPort = GetInputPort("t");
            // Linked inputs overwrite a, b and t, and those fields keep the pulled values after
            // the link is removed.
            if (t_inPort.Connection != null) t = GetInputValue("t", 0f);
            // t is not clamped: with a=(0,0,0,1) and b=(1,1,1,1), t=1.5 gives (1.5, 1.5, 1.5, 1)
            // and t=-0.5 gives (-0.5, -0.5, -0.5, 1).
            Value = Color.LerpUnclamped(a, b, t);
        }

        #endregion
    }

    [CustomNodeEditor(typeof(TelraFen_ColorLerpUnclampedNode))]
    public class TelraFen_ColorLerpUnclampedNodeEditor : TelraFen_NodeEditor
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
