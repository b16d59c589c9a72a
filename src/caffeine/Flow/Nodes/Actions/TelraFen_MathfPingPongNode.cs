/*
 * Graph node that makes t bounce back and forth between 0 and length. The delegate from
 * GetDelegate runs GetValue, which runs Main to refresh t and length from any linked ports and
 * then compute Value anew on every call.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using XNode;
using XNodeEditor;
using Caffeine.Flow;

namespace Caffeine.Flow.Nodes.Actions {
    [CreateNodeMenu("Flow/Actions/Mathf/Mathf PingPong (t, length)")]
    public class TelraFen_MathfPingPongNode : TelraFen_Node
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
                    // Each input is read from its port only when linked. Otherwise the field set
                    // in the editor is used.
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
        // Example: with length 2, t running from 0 to 4 climbs from 0 up to 2 and back to 0, so t
        // = 3 gives 1.
        Value =  Mathf.PingPong(t, length);
        }
    }
}
