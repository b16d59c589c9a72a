/*
 * Node that removes every command buffer from a camera each time its Main runs.
 */
using System;
using UnityEngine;
using XNode;
using XNodeEditor;
using Caffeine.Flow.Nodes.Actions;

namespace Caffeine.Flow.Nodes.Actions
{
    [Node.CreateNodeMenu("Flow/Actions/Camera/Camera RemoveAllCommandBuffers ()")]
    public class TelraFen_CameraRemoveAllCommandBuffersNode : TelraFen_UpdatableNode
    {
        [Input(typeConstraint=TypeConstraint.Strict, backingValue=ShowBackingValue.Never, connectionType=ConnectionType.Override)]
        public Camera camera;
        
        public override void Main()
        {
        
            // Data Getter
            if(GetInputPort("camera").Connection != null)
            {
                // A connection overwrites the serialized camera field, so the last fetched camera
                // stays there if the link is later removed.
                camera = GetInputValue("camera", (Camera)null);
            }
            
        
            
            // Action
            if(camera != null)
            {
                // Skipped when camera is null, so an unset node does nothing.
                camera.RemoveAllCommandBuffers();
            }
        
            
        }
}
}
