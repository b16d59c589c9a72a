/*
 * Graph node that outputs the larger of two integers. Each call of the delegate from GetDelegate
 * runs GetValue, which runs Main to refresh a and b from any linked ports and then recompute
 * Value. Nothing is cached between calls, so the result always reflects the inputs at the moment
 * of the call.
 */
using System;
using UnityEngine;
using XNode;
using XNodeEditor;
using Caffeine.Flow;

namespace Caffeine.Flow.Nodes.Actions {
    [CreateNodeMenu("Flow/Actions/Mathf/Mathf Max Int (a, b)")]
    public class TelraFen_MathfMaxNode_v1 : TelraFen_Node
    {
    [Input(backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)]
    public int a;

    [Input(backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)]
    public int b;
    
    [Output] public int Value;

        public Func<int> OutputValue;
        /// <summary>
        /// The same lazily created delegate is returned whatever fieldName is asked for, since
        /// Value is this node's only output.
        /// </summary>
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
                    // Connection is null when nothing is linked. A linked value overwrites the
                    // field itself, so it stays in a after the link is removed.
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
        // Example: a linked to an output giving 7 and b typed in as 5 gives Value 7.
        Value =  Mathf.Max(a, b);
        }
    }
}
