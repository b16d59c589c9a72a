/*
 * Exposes Unity's Vector3.Angle as a flow-graph node, plus an editor that draws from, to and the
 * result. GetDelegate returns a cached Func, and each call of it runs Main, so the angle is
 * recomputed from the current inputs on every read.
 */
using UnityEngine;
using System;
using System.Linq;
using XNode;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
    [NodeEditor.CustomNodeEditor(typeof(TelraFen_Vector3AngleNode))]
    public class TelraFen_Vector3AngleNodeEditor : TelraFen_NodeEditor
    {
        public override void OnBodyGUI()
        {
            // Calling Update before drawing and ApplyModifiedProperties after keeps the drawn
            // fields and the node's stored values in step.
            serializedObject.Update();
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("from"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("to"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("Value"), true);
            serializedObject.ApplyModifiedProperties();

        }
    }

    [CreateNodeMenu("Flow/Actions/Vector3/Vector3 Angle (from, to)")]
    public class TelraFen_Vector3AngleNode : TelraFen_Node
    {
        [Input(ShowBackingValue.Unconnected, ConnectionType.Override, TypeConstraint.Strict)] public Vector3 from;
        [Input(ShowBackingValue.Unconnected, ConnectionType.Override, TypeConstraint.Strict)] public Vector3 to;
        [Output] public float Value;
        
        public Func<float> OutputValue;
        public override Delegate GetDelegate(string fieldName)
        {
            OutputValue ??= GetValue;
            return OutputValue;
        }
        public float GetValue()
        {
            Main();
            return Value;
        }
    
        public void Main()
        {
            NodePort fromValue = GetInputPort("from").Connection;
            if (fromValue != null)
            {
                from = GetInputValue<Vector3>("from");
            }
            NodePort toValue = GetInputPort("to").Connection;
            if (toValue != null)
            {
                to = GetInputValue<Vector3>("to");
            }
            // Gives an unsigned angle in degrees, from 0 to 180: (1,0,0) and (0,1,0) give 90, and
            // (1,0,0) with (-1,0,0) gives 180. Swapping from and to does not change the result.
            Value = Vector3.Angle(from, to);



        }
    }
}
