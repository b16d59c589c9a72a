/*
 * Graph node that outputs the smallest power of two that is not below an integer input. The
 * delegate from GetDelegate calls GetValue, which runs Main to pull a linked value into value
 * before setting Value.
 */
using System;
using UnityEngine;
using XNode;
using XNodeEditor;
using Caffeine.Flow;

namespace Caffeine.Flow.Nodes.Actions {
    [CreateNodeMenu("Flow/Actions/Mathf/Mathf NextPowerOfTwo (value)")]
    public class TelraFen_MathfNextPowerOfTwoNode : TelraFen_Node
    {
    [Input(backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)]
    public int value;
    
    /// <summary>
    /// The input value (lower case) and this output Value differ only in case. The port names
    /// passed to GetInputPort and used by the editor rely on that difference.
    /// </summary>
    [Output] public int Value;

        public Func<int> OutputValue;
        public override Delegate GetDelegate(string fieldName)
        {
            if (OutputValue == null)
                OutputValue = GetValue;
            return OutputValue;
        }
        
        // Return the output value required by the requested port.
        public int GetValue()
        {
            Main();
            return Value;
        }

        public void Main()
        {
                    var inputValue = GetInputPort("value").Connection;
        if(inputValue != null)
        {
            value = GetInputValue<int> ("value", 0);
        }
        // Example: 100 gives 128, and 64 stays 64.
        Value =  Mathf.NextPowerOfTwo(value);
        }
    }
}
