/*
 * Node that asks a camera to render through RenderDontRestore each time Main runs, reading the
 * camera from its port when one is connected.
 */
using System;
using UnityEngine;
using XNode;
using XNodeEditor;
using Caffeine.Flow.Nodes.Actions;

namespace Caffeine.Flow.Nodes.Actions
{
    [Node.CreateNodeMenu("Flow/Actions/Camera/Camera RenderDontRestore ()")]
    public class TelraFen_CameraRenderDontRestoreNode : TelraFen_UpdatableNode
    {
        [Input(typeConstraint=TypeConstraint.Strict, backingValue=ShowBackingValue.Never, connectionType=ConnectionType.Override)]
        public Camera camera;
        
        public override void Main()
        {
        
            // Data Getter
            if(GetInputPort("camera").Connection != null)
            {
                // The fetched camera replaces the stored field and persists after disconnection.
                camera = GetInputValue("camera", (Camera)null);
            }
            
        
            
            // Action
            if(camera != null)
            {
                // A null camera skips the render entirely, with no error.
                camera.RenderDontRestore();
            }
        
            
        }
}
}
