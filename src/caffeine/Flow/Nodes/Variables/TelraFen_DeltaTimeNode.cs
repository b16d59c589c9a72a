/*
 * Exposes Unity's Time.deltaTime as a graph output. GetDelegate returns a cached Func that reads
 * the value anew on every call, and the custom editor draws only the output port.
 */
using System;
using Caffeine.Flow.Nodes.Actions;
using UnityEditor;
using UnityEngine;
using XNode;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Variables
{
    [Node.CreateNodeMenu("Flow/Variables/Delta Time")]
    public class TelraFen_DeltaTimeNode : TelraFen_Node
    {
        [Output]
        public float value;

        private Func<float> outputValue;

        public override Delegate GetDelegate(string fieldName)
        {
            // The delegate is built on first request and reused for every later call, whatever
            // fieldName is asked for.
            outputValue ??= Value;
            return outputValue;
        }

        public float Value()
        {
            return UnityEngine.Time.deltaTime;
        }
    }

    [CustomNodeEditor(typeof(TelraFen_DeltaTimeNode))]
    public class TelraFen_DeltaTimeNodeEditor : TelraFen_NodeEditor
    {
        public override void OnBodyGUI()
        {
            serializedObject.Update();
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("value"), true);
            serializedObject.ApplyModifiedProperties();
        }
    }
}
