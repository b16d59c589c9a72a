/*
 * Graph node that outputs the smaller of two floats. Calling the delegate handed out by
 * GetDelegate runs GetValue, which runs Main. Main pulls each linked input into its field, leaves
 * an unlinked one at the value typed in the editor, and then sets Value from the pair.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using XNode;
using XNodeEditor;
using Caffeine.Flow;

namespace Caffeine.Flow.Nodes.Actions {
    [CreateNodeMenu("Flow/Actions/Mathf/Mathf Min (a, b)")]
    public class TelraFen_MathfMinNode : TelraFen_Node
    {
    [Input(backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)]
    public float a;

    [Input(backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)]
    public float b;
    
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
                    // A linked value replaces the field's contents, so after unlinking, the field
                    // holds the last pulled value rather than the one typed earlier.
                    var inputA = GetInputPort("a").Connection;
        if(inputA != null)
        {
            a = GetInputValue<float> ("a", 0f);
        }
        var inputB = GetInputPort("b").Connection;
        if(inputB != null)
        {
            b = GetInputValue<float> ("b", 0f); 
        }
        Value =  Mathf.Min(a, b);
        }
    }
}
