/*
 * Exposes Unity's Vector2.SignedAngle as a flow-graph node, with an editor that draws its two
 * inputs and the result. A caller pulls the result through the delegate from GetDelegate. That
 * delegate runs GetValue, which runs Main to refresh the linked inputs and store the angle in
 * Value.
 */
using UnityEngine;
using System;
using System.Linq;
using XNode;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
    [NodeEditor.CustomNodeEditor(typeof(TelraFen_Vector2SignedAngleNode))]
    public class TelraFen_Vector2SignedAngleNodeEditor : TelraFen_NodeEditor
    {
        public override void OnBodyGUI()
        {
            serializedObject.Update();
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("from"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("to"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("Value"), true);
            serializedObject.ApplyModifiedProperties();

        }
    }

    [CreateNodeMenu("Flow/Actions/Vector2/Vector2 SignedAngle (from, to)")]
    public class TelraFen_Vector2SignedAngleNode : TelraFen_Node
    {
        [Input(ShowBackingValue.Unconnected, ConnectionType.Override, TypeConstraint.Strict)] public Vector2 from;
        [Input(ShowBackingValue.Unconnected, ConnectionType.Override, TypeConstraint.Strict)] public Vector2 to;
        [Output] public float Value;
        
        public Func<float> OutputValue;
        /// <summary>
        /// fieldName is not checked; the delegate is built once and then reused from OutputValue on
        /// every later call.
        /// </summary>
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
            // Connection is null while nothing is linked to the port, so the value typed into the
            // node stays in use.
            NodePort fromValue = GetInputPort("from").Connection;
            if (fromValue != null)
            {
                from = GetInputValue<Vector2>("from");
            }
            NodePort toValue = GetInputPort("to").Connection;
            if (toValue != null)
            {
                to = GetInputValue<Vector2>("to");
            }
            // The result is in degrees within [-180, 180], positive counterclockwise: from (1,0)
            // to (0,1) gives 90, and swapping them gives -90.
            Value = Vector2.SignedAngle(from, to);



        }
    }
}
