/*
 * Graph node that moves a float toward a target by a step of at most maxDelta. GetDelegate hands
 * out a lazily created delegate to GetValue. Each call runs Main, which copies linked inputs into
 * current, target and maxDelta and then stores the result in Value before GetValue returns it.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using XNode;
using XNodeEditor;
using Caffeine.Flow;

namespace Caffeine.Flow.Nodes.Actions {
    [CreateNodeMenu("Flow/Actions/Mathf/Mathf MoveTowards (current, target, maxDelta)")]
    public class TelraFen_MathfMoveTowardsNode : TelraFen_Node
    {
    [Input(backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)]
    public float current;

    [Input(backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)]
    public float target;

    [Input(backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)]
    public float maxDelta;
    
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
            // Main must run first, since Value holds a fresh result only after Main has set it.
            Main();
            return Value;
        }

        public void Main()
        {
                    var inputCurrent = GetInputPort("current").Connection;
        if(inputCurrent != null)
        {
            current = GetInputValue<float> ("current", 0f);
        }
        var inputTarget = GetInputPort("target").Connection;
        if(inputTarget != null)
        {
            target = GetInputValue<float> ("target", 0f); 
        }
        var inputMaxDelta = GetInputPort("maxDelta").Connection;
        if(inputMaxDelta != null)
        {
            maxDelta = GetInputValue<float> ("maxDelta", 0f); 
        }
        // Example: current 0, target 10 and maxDelta 3 give 3, while current 9 gives 10, never
        // overshooting the target. A negative maxDelta moves away from the target instead.
        Value =  Mathf.MoveTowards(current, target, maxDelta);
        }
    }
}
