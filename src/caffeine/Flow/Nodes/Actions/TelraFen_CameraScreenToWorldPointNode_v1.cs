/*
 * Turns a screen-space point into a world-space point through a camera, as a graph node. Each call
 * of the delegate handed out by GetDelegate runs Main. Main copies any connected inputs into the
 * serialized fields and then stores the conversion in Value. With no camera, Value becomes the
 * zero vector.
 */
using System;
using UnityEngine;
using XNode;

namespace Caffeine.Flow.Nodes.Actions
{
    [Node.CreateNodeMenu("Flow/Actions/Camera/Camera ScreenToWorldPoint (position)")]
    public class TelraFen_CameraScreenToWorldPointNode_v1 : TelraFen_UpdatableNode
    {
        [Node.Input(ShowBackingValue.Never, ConnectionType.Override, Node.TypeConstraint.Strict), SerializeField] public Camera camera;
        [Node.Input(ShowBackingValue.Unconnected, ConnectionType.Override, Node.TypeConstraint.Strict), SerializeField] public Vector3 nPosition;
        [Output] [SerializeField] public Vector3 Value;

        public new Func<Vector3> OutputValue;

        public override Delegate GetDelegate(string fieldName)
        {
            // Built on the first request and reused afterwards, whatever fieldName is asked for.
            OutputValue ??= GetValue;
            return OutputValue;
        }

        public Vector3 GetValue()
        {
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
                // z is the distance ahead of the camera in world units, so (0, 0, 10) lands 10
                // units in front at the screen's bottom-left corner.
                Value = camera.ScreenToWorldPoint(nPosition);
            }
            else
            {
                Value = new Vector3();
            }
        }
    }
}
