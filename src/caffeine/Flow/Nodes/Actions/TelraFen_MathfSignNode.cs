using System;
using UnityEngine;
using UnityEngine.Events;
using XNode;
using XNodeEditor;
using Caffeine.Flow;

namespace Caffeine.Flow.Nodes.Actions {
    /// <summary>
    /// Outputs 1 for f at or above zero and -1 otherwise. Zero therefore gives 1, not 0.
    /// </summary>
    [CreateNodeMenu("Flow/Actions/Mathf/Mathf Sign (f)")]
    public class TelraFen_MathfSignNode : TelraFen_Node
    {
    /// <summary>
    /// Typed-in float, used while unconnected.
    /// </summary>
    [Input(backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)]
    public float f;
    
    /// <summary>
    /// Last sign result, kept for display.
    /// </summary>
    public float Value;

        public Func<float> OutputValue;
        /// <summary>
        /// Single delegate, reused for any fieldName.
        /// </summary>
        public override Delegate GetDelegate(string fieldName)
        {
            if (OutputValue == null)
                OutputValue = GetValue;
            return OutputValue;
        }
        
        // Return the output value required by the requested port.
        public float GetValue()
        {
            // Recompute so the sign follows f.
            Main();
            return Value;
        }

        public void Main()
        {
                    // A connected input overwrites the stored f.
                    var inputF = GetInputPort("f").Connection;
        if(inputF != null)
        {
            f = GetInputValue<float> ("f", 0f);
        }
        Value =  Mathf.Sign(f);
        }
    }
}
