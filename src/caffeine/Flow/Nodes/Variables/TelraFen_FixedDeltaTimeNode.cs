/*
 * Exposes Unity's Time.fixedDeltaTime, the fixed physics step length, as a graph output through a
 * cached Func that reads it anew on each call; the custom editor draws only the output port.
 */
using System;
using Caffeine.Flow.Nodes.Actions;
using UnityEditor;
using UnityEngine;
using XNode;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Variables
{
    [Node.CreateNodeMenu("Flow/Variables/Fixed Delta Time")]
    public class TelraFen_FixedDeltaTimeNode : TelraFen_Node
    {
        [Output]
        public float value;

        private Func<float> outputValue;

        public override Delegate GetDelegate(string fieldName)
        {
            // The delegate is created once and then reused; fieldName plays no part in which
            // delegate is returned.
            outputValue ??= Value;
            return outputValue;
        }

        public float Value()
        {
            return UnityEngine.Time.fixedDeltaTime;
        }
    }

    [CustomNodeEditor(typeof(TelraFen_FixedDeltaTimeNode))]
    public class TelraFen_FixedDeltaTimeNodeEditor : TelraFen_NodeEditor
    {
        public override void OnBodyGUI()
        {
            serializedObject.Update();
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("value"), true);
            serializedObject.ApplyModifiedProperties();
        }
    }
}
