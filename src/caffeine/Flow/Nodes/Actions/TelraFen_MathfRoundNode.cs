/*
 * Graph node that rounds a float to the nearest whole number and keeps it a float. The delegate
 * from GetDelegate runs GetValue, which runs Main to refresh f from a link before rounding.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using XNode;
using XNodeEditor;
using Caffeine.Flow;

namespace Caffeine.Flow.Nodes.Actions {
    [CreateNodeMenu("Flow/Actions/Mathf/Mathf Round (f)")]
    public class TelraFen_MathfRoundNode : TelraFen_Node
    {
    [Input(backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)]
    public float f;
    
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
        // Halves round to the even neighbour: 2.5 gives 2, 3.5 gives 4, and the result stays a
        // float.
        Value =  Mathf.Round(f);
        }
    }
}
