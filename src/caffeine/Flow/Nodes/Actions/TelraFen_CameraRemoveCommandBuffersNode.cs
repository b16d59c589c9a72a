/*
 * Node that removes the command buffers a camera holds for the CameraEvent chosen in evt, whenever
 * Main runs; the camera comes from its port when one is connected.
 */
using System;
using UnityEngine;
using UnityEngine.Rendering;
using XNode;
using XNodeEditor;
using Caffeine.Flow.Nodes.Actions;

namespace Caffeine.Flow.Nodes.Actions
{
    [Node.CreateNodeMenu("Flow/Actions/Camera/Camera RemoveCommandBuffers (evt)")]
    public class TelraFen_CameraRemoveCommandBuffersNode : TelraFen_UpdatableNode
    {
        [Input(typeConstraint=TypeConstraint.Strict, backingValue=ShowBackingValue.Never, connectionType=ConnectionType.Override)]
        public Camera camera;
        /// <summary>
        /// No Input attribute, so evt has no port and is set only through the serialized field.
        /// </summary>
        [NodeEnumAttribute]public CameraEvent evt;
        
        public override void Main()
        {
        
            // Data Getter
            if(GetInputPort("camera").Connection != null)
            {
                camera = GetInputValue("camera", (Camera)null);
            }
            
        
            
            // Action
            if(camera != null)
            {
                // Only buffers attached at evt are removed; buffers at other events stay, and a
                // null camera skips the call.
                camera.RemoveCommandBuffers(evt);
            }
        
            
        }
}
}
