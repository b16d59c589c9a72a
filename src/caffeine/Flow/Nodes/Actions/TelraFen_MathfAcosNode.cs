/*
 * Returns the arc cosine of a float input through Mathf.Acos and draws the f and Value fields in
 * the graph editor. A connected f port overrides the stored f, and each call of the delegate from
 * GetDelegate reruns Main via GetValue.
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

    [Node.CreateNodeMenu("Flow/Actions/Mathf/Mathf Acos (f)")]
    public class TelraFen_MathfAcosNode : TelraFen_Node
    {
        #region Fields

        [Input(typeConstraint = TypeConstraint.Strict, backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override)]
        public float f;

        [Output] public float Value;
        public Func<float> OutputValue;

        #endregion

        #region Methods

        public override Delegate GetDelegate(string fieldName)
        {
            // The single Func is cached on first use and returned for whatever fieldName is asked
            // for.
            if (OutputValue == null) OutputValue = GetValue;
            return OutputValue;
        }

        public float GetValue()
        {
            Main();
            return Value;
        }

        public void Main()
        {
            var f_inPort = GetInputPort("f");
            if (f_inPort.Connection != null) f = GetInputValue("f", 0f);
            // The result is in radians: f=1 gives 0, f=0 gives about 1.5708, f=-1 gives about
            // 3.1416, and f outside -1..1 gives NaN.
            Value = Mathf.Acos(f);
        }

        #endregion
    }

    [CustomNodeEditor(typeof(TelraFen_MathfAcosNode))]
    public class TelraFen_MathfAcosNodeEditor : TelraFen_NodeEditor
    {
        #region Methods

        public override void OnBodyGUI()
        {
            serializedObject.Update();
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("f"));
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("Value"));
            serializedObject.ApplyModifiedProperties();
        }

        #endregion
    }
}
