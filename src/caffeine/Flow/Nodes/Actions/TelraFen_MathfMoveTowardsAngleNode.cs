/*
 * Graph node that steps an angle in degrees toward a target angle by at most maxDelta, taking the
 * shorter way around the circle. The delegate from GetDelegate runs GetValue, which runs Main.
 * Main refreshes current, target and maxDelta from any linked ports in that order and then
 * computes Value, so every call recomputes from the present inputs.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using XNode;
using XNodeEditor;
using Caffeine.Flow;

namespace Caffeine.Flow.Nodes.Actions {
    [CreateNodeMenu("Flow/Actions/Mathf/Mathf MoveTowardsAngle (current, target, maxDelta)")]
    public class TelraFen_MathfMoveTowardsAngleNode : TelraFen_Node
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
        // Example: current 350, target 10 and maxDelta 5 give 355, moving up through 360 rather
        // than down by 340. The result is not wrapped into 0 to 360, so with maxDelta 30 the same
        // inputs return 370.
        Value =  Mathf.MoveTowardsAngle(current, target, maxDelta);
        }
    }
}
