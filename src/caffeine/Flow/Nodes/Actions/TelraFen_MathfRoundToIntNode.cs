/*
 * Graph node that rounds a float input to the nearest int. The delegate from GetDelegate runs
 * GetValue, which runs Main to copy a linked f into the field before rounding into Value.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using XNode;
using XNodeEditor;
using Caffeine.Flow;

namespace Caffeine.Flow.Nodes.Actions {
    [CreateNodeMenu("Flow/Actions/Mathf/Mathf RoundToInt (f)")]
    public class TelraFen_MathfRoundToIntNode : TelraFen_Node
    {
    [Input(backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)]
    public float f;
    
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
                    var inputF = GetInputPort("f").Connection;
        if(inputF != null)
        {
            f = GetInputValue<float> ("f", 0f);
        }
        // This uses the same halfway rule as Round: 2.5 gives 2 and -1.5 gives -2, returned as an
        // int.
        Value =  Mathf.RoundToInt(f);
        }
    }
}
