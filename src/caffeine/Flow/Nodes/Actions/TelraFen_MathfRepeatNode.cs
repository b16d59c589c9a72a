/*
 * Graph node that wraps t into the range from 0 up to length. The delegate returned by GetDelegate
 * runs GetValue, which runs Main. Main pulls linked t and length into their fields and then sets
 * Value, so each request recomputes from the current inputs.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using XNode;
using XNodeEditor;
using Caffeine.Flow;

namespace Caffeine.Flow.Nodes.Actions {
    [CreateNodeMenu("Flow/Actions/Mathf/Mathf Repeat (t, length)")]
    public class TelraFen_MathfRepeatNode : TelraFen_Node
    {
    [Input(backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)]
    public float t;

    [Input(backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)]
    public float length;
    
    [Output] public float Value;

        public Func<float> OutputValue;
        public override Delegate GetDelegate(string fieldName)
        {
            if (OutputValue == null)
                OutputValue = GetValue;
            return OutputValue;
        }
        
        // Return the output value required by the requested port.
        public float GetValue()
        {
            Main();
            return Value;
        }

        public void Main()
        {
                    var inputT = GetInputPort("t").Connection;
        if(inputT != null)
        {
            t = GetInputValue<float> ("t", 0f);
        }
        var inputLength = GetInputPort("length").Connection;
        if(inputLength != null)
        {
            length = GetInputValue<float> ("length", 0f); 
        }
        // Example: t 5.5 and length 2 give 1.5. A t of -0.5 also gives 1.5, since the result loops
        // within 0 up to length instead of going negative.
        Value =  Mathf.Repeat(t, length);
        }
    }
}
