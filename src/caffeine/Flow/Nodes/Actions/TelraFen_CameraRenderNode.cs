/*
 * Node that renders a camera manually, so each Main call adds one render of that camera; the
 * camera comes from its port when connected.
 */
using System;
using UnityEngine;
using XNode;
using XNodeEditor;
using Caffeine.Flow.Nodes.Actions;

namespace Caffeine.Flow.Nodes.Actions
{
    [Node.CreateNodeMenu("Flow/Actions/Camera/Camera Render ()")]
    public class TelraFen_CameraRenderNode : TelraFen_UpdatableNode
    {
        [Input(typeConstraint=TypeConstraint.Strict, backingValue=ShowBackingValue.Never, connectionType=ConnectionType.Override)]
        public Camera camera;
        
        public override void Main()
        {
        
            // Data Getter
            if(GetInputPort("camera").Connection != null)
            {
                // A connected camera overwrites the stored one and stays after the link is
                // removed.
                camera = GetInputValue("camera", (Camera)null);
            }
            
        
            
            // Action
            if(camera != null)
            {
                // Nothing is rendered while camera is null.
                camera.Render();
            }
        
            
        }
}
}
