/*
 * Graph node that raises f to the power p. GetDelegate lazily creates a delegate to GetValue and
 * returns it for any field name. Each call runs Main, which first copies linked inputs into f and
 * p and then stores the result in Value.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using XNode;
using XNodeEditor;
using Caffeine.Flow;

namespace Caffeine.Flow.Nodes.Actions {
    [CreateNodeMenu("Flow/Actions/Mathf/Mathf Pow (f, p)")]
    public class TelraFen_MathfPowNode : TelraFen_Node
    {
    [Input(backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)]
    public float f;

    [Input(backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)]
    public float p;
    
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
                    var inputF = GetInputPort("f").Connection;
        if(inputF != null)
        {
            f = GetInputValue<float> ("f", 0f);
        }
        var inputP = GetInputPort("p").Connection;
        if(inputP != null)
        {
            p = GetInputValue<float> ("p", 0f); 
        }
        // Example: f 2 and p 3 give 8, and p 0.5 gives the square root of f. A negative f with a
        // fractional p gives NaN.
        Value =  Mathf.Pow(f, p);
        }
    }
}
