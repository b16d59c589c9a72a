/*
 * Maps a world-space point into viewport coordinates through a camera, as a graph node with no eye
 * option. Every call of the delegate from GetDelegate runs Main. Main copies any connected inputs
 * into the serialized fields and stores the mapping in Value. With no camera, Value is the zero
 * vector.
 */
using System;
using UnityEngine;
using XNode;

namespace Caffeine.Flow.Nodes.Actions
{
    [Node.CreateNodeMenu("Flow/Actions/Camera/Camera WorldToViewportPoint (nPosition)")]
    public class TelraFen_CameraWorldToViewportPointNode_v1 : TelraFen_UpdatableNode
    {
        [Node.Input(ShowBackingValue.Never, ConnectionType.Override, Node.TypeConstraint.Strict), SerializeField] public Camera camera;
        [Node.Input(ShowBackingValue.Unconnected, ConnectionType.Override, Node.TypeConstraint.Strict), SerializeField] public Vector3 nPosition;
        [Output] [SerializeField] public Vector3 Value;

        public new Func<Vector3> OutputValue;

        public override Delegate GetDelegate(string fieldName)
        {
            OutputValue ??= GetValue;
            return OutputValue;
        }

        public Vector3 GetValue()
        {
            // Main runs on every read, so the result is recomputed each time rather than cached.
            Main();
            return Value;
        }

        public override void Main()
        {
            var camera_port = GetInputPort("nPosition").Connection;
            
            if (camera_port != null)
            {
                nPosition = GetInputValue<Vector3>("nPosition");
            }
            
            var camera_port2 = GetInputPort("camera").Connection;
            
            if (camera_port2 != null)
            {
                camera = GetInputValue<Camera>("camera");
            }
                    
            if (camera != null)
            {
                // A point 2 units ahead on the camera's centre line maps to (0.5, 0.5, 2).
                Value = camera.WorldToViewportPoint(nPosition);
            }
            else
            {
                Value = new Vector3();
            }
        }
    }
}
