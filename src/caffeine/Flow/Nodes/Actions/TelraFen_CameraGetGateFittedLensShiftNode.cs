/*
 * Exposes Camera.GetGateFittedLensShift as a node whose Vector2 output is computed on demand. A
 * consumer gets the Func from GetDelegate, and every call runs Main. Main first refreshes the
 * camera field from a connected port and then recomputes Value, so each read reflects the current
 * input.
 */
using System;
using UnityEngine;
using XNode;
using XNodeEditor;
using Caffeine.Flow.Nodes.Actions;

namespace Caffeine.Flow.Nodes.Actions
{
    [Node.CreateNodeMenu("Flow/Actions/Camera/Camera GetGateFittedLensShift ()")]
    public class TelraFen_CameraGetGateFittedLensShiftNode : TelraFen_UpdatableNode
    {
        [Input(typeConstraint=TypeConstraint.Strict, backingValue=ShowBackingValue.Never, connectionType=ConnectionType.Override)]
        public Camera camera;
        [Output] public Vector2 Value;

        public Func<Vector2> OutputValue;
    
        public override Delegate GetDelegate(string fieldName)
        {
            // Built once and then cached; fieldName is never consulted, so every output request
            // gets this same delegate.
            if(OutputValue == null) OutputValue = GetValue;
            return OutputValue;
        }
    
        public Vector2 GetValue()
        {
            Main();
            return Value;
        }
        public override void Main()
        {
        
            // Data Getter
            if(GetInputPort("camera").Connection != null)
            {
                // A connected camera overwrites the serialized field and stays there after the
                // link is removed.
                camera = GetInputValue("camera", (Camera)null);
            }
            
        
            
            // Action
            if(camera != null)
            {
                Value = camera.GetGateFittedLensShift();
            }
            else
            {
                // A null camera yields (0, 0) instead of keeping the previous result.
                Value = new Vector2();
            }
        
            
        }
}
}
