/*
 * Graph node that samples Unity's 2D Perlin noise at the point (x, y). GetDelegate returns one
 * cached delegate to GetValue. Each call runs Main, which pulls linked x and y into their fields
 * before sampling into Value.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using XNode;
using XNodeEditor;
using Caffeine.Flow;

namespace Caffeine.Flow.Nodes.Actions {
    [CreateNodeMenu("Flow/Actions/Mathf/Mathf PerlinNoise (x, y)")]
    public class TelraFen_MathfPerlinNoiseNode : TelraFen_Node
    {
    [Input(backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)]
    public float x;

    [Input(backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)]
    public float y;
    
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
                    var inputX = GetInputPort("x").Connection;
        if(inputX != null)
        {
            x = GetInputValue<float> ("x", 0f);
        }
        var inputY = GetInputPort("y").Connection;
        if(inputY != null)
        {
            y = GetInputValue<float> ("y", 0f); 
        }
        // The result lies roughly between 0 and 1, and the same x and y give the same value each
        // time. A constant pair therefore yields a constant output, so vary an input to get
        // changing noise.
        Value =  Mathf.PerlinNoise(x, y);
        }
    }
}
