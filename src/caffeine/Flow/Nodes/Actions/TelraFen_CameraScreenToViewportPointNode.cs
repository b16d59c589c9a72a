/*
 * Converts a screen-space point to viewport space through a camera, as a node with a pull-style
 * Vector3 output. GetDelegate hands out a cached Func that calls GetValue, which runs Main to
 * refresh nPosition and camera from any connected ports before computing Value, so every read uses
 * the current inputs.
 */
using System;
using UnityEngine;
using XNode;
using XNodeEditor;
using Caffeine.Flow.Nodes.Actions;

namespace Caffeine.Flow.Nodes.Actions
{
    [Node.CreateNodeMenu("Flow/Actions/Camera/Camera ScreenToViewportPoint (nPosition)")]
    public class TelraFen_CameraScreenToViewportPointNode : TelraFen_UpdatableNode
    {
        [Input(typeConstraint=TypeConstraint.Strict, backingValue=ShowBackingValue.Never, connectionType=ConnectionType.Override)]
        public Camera camera;
        /// <summary>
        /// Shown as an editable field only while unconnected; a connection replaces the stored
        /// value in Main and leaves it there.
        /// </summary>
        [Input(typeConstraint=TypeConstraint.Strict, backingValue=ShowBackingValue.Unconnected, connectionType=ConnectionType.Override)]
        public Vector3 nPosition;
        [Output] public Vector3 Value;

        public Func<Vector3> OutputValue;
    
        public override Delegate GetDelegate(string fieldName)
        {
            // Created once on the first request; fieldName is ignored, so the same delegate serves
            // any output name.
            if(OutputValue == null) OutputValue = GetValue;
            return OutputValue;
        }
    
        public Vector3 GetValue()
        {
            Main();
            return Value;
        }
        public override void Main()
        {
        
            // Data Getter
            if(GetInputPort("nPosition").Connection != null)
            {
                // Both inputs are pulled independently, so their order does not affect the result.
                nPosition = GetInputValue("nPosition", new Vector3());
            }
            
            if(GetInputPort("camera").Connection != null)
            {
                camera = GetInputValue("camera", (Camera)null);
            }
            
        
            
            // Action
            if(camera != null)
            {
                // With a camera filling a 1920x1080 screen, the x and y of (960, 540) map to about
                // (0.5, 0.5), the viewport centre.
                Value = camera.ScreenToViewportPoint(nPosition);
            }
            else
            {
                // A null camera gives a zero vector instead of the last result.
                Value = new Vector3();
            }
        
            
        }
}
}
