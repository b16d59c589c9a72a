/*
 * Converts a screen-space point into a world position through a camera for a chosen eye, exposed
 * as a pull-style Vector3 output. Calls to the delegate from GetDelegate go through GetValue into
 * Main, which refreshes nPosition and camera from connected ports and then computes Value.
 */
using System;
using UnityEngine;
using UnityEngine.Rendering;
using XNode;
using XNodeEditor;
using Caffeine.Flow.Nodes.Actions;

namespace Caffeine.Flow.Nodes.Actions
{
    [Node.CreateNodeMenu("Flow/Actions/Camera/Camera ScreenToWorldPoint (position, eye)")]
    public class TelraFen_CameraScreenToWorldPointNode : TelraFen_UpdatableNode
    {
        [Input(typeConstraint=TypeConstraint.Strict, backingValue=ShowBackingValue.Never, connectionType=ConnectionType.Override)]
        public Camera camera;
        [Input(typeConstraint=TypeConstraint.Strict, backingValue=ShowBackingValue.Unconnected, connectionType=ConnectionType.Override)]
        public Vector3 nPosition;
        /// <summary>
        /// Has no port and is set only in the serialized field; Mono uses the camera's single view,
        /// while Left or Right picks that stereo eye.
        /// </summary>
        [NodeEnumAttribute]public Camera.MonoOrStereoscopicEye eye;
        [Output] public Vector3 Value;

        public Func<Vector3> OutputValue;
    
        public override Delegate GetDelegate(string fieldName)
        {
            // Cached on first use and shared by every output name, since fieldName is never
            // checked.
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
                nPosition = GetInputValue("nPosition", new Vector3());
            }
            
            if(GetInputPort("camera").Connection != null)
            {
                camera = GetInputValue("camera", (Camera)null);
            }
            
        
            
            // Action
            if(camera != null)
            {
                // nPosition.z is the distance in world units in front of the camera: for a centred
                // perspective camera, the screen centre with z = 10 lands 10 units ahead along its
                // forward axis, while z = 0 returns the camera position.
                Value = camera.ScreenToWorldPoint(nPosition,eye);
            }
            else
            {
                // A null camera yields a zero vector.
                Value = new Vector3();
            }
        
            
        }
}
}
