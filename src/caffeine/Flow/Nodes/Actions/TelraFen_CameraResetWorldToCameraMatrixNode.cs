/*
 * Node that, when Main runs, makes a camera's rendering position follow its position in the scene
 * again, discarding a custom world-to-camera matrix.
 */
using System;
using UnityEngine;
using XNode;
using XNodeEditor;
using Caffeine.Flow.Nodes.Actions;

namespace Caffeine.Flow.Nodes.Actions
{
    [Node.CreateNodeMenu("Flow/Actions/Camera/Camera ResetWorldToCameraMatrix ()")]
    public class TelraFen_CameraResetWorldToCameraMatrixNode : TelraFen_UpdatableNode
    {
        [Input(typeConstraint=TypeConstraint.Strict, backingValue=ShowBackingValue.Never, connectionType=ConnectionType.Override)]
        public Camera camera;
        
        public override void Main()
        {
        
            // Data Getter
            if(GetInputPort("camera").Connection != null)
            {
                // A connected camera overwrites the serialized field and stays after the link is
                // removed.
                camera = GetInputValue("camera", (Camera)null);
            }
            
        
            
            // Action
            if(camera != null)
            {
                // Does nothing for a null camera.
                camera.ResetWorldToCameraMatrix();
            }
        
            
        }
}
}
