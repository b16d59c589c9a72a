/*
 * Graph node that outputs the smaller of two integers. GetDelegate hands out one cached delegate
 * to GetValue. Each call runs Main, which refreshes a and b from any linked ports before setting
 * Value, so the output is recomputed on every request.
 */
using System;
using UnityEngine;
using XNode;
using XNodeEditor;
using Caffeine.Flow;

namespace Caffeine.Flow.Nodes.Actions {
    [CreateNodeMenu("Flow/Actions/Mathf/Mathf Min Int (a, b)")]
    public class TelraFen_MathfMinNode_v1 : TelraFen_Node
    {
    /// <summary>
    /// Strict lets only int outputs link here, and Override replaces an existing link instead of
    /// adding a second one.
    /// </summary>
    [Input(backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)]
    public int a;

    [Input(backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)]
    public int b;
    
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
                    var inputA = GetInputPort("a").Connection;
        if(inputA != null)
        {
            a = GetInputValue<int> ("a", 0);
        }
        var inputB = GetInputPort("b").Connection;
        if(inputB != null)
        {
            b = GetInputValue<int> ("b", 0); 
        }
        // Example: a = -2 and b = 4 give -2.
        Value =  Mathf.Min(a, b);
        }
    }
}
