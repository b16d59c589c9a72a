/*
 * Projects a world-space point onto the screen through a camera for a chosen eye, as a graph node.
 * The delegate returned by GetDelegate runs Main on each call. Main copies connected inputs into
 * the serialized fields and then stores the projection in Value. Without a camera, Value is the
 * zero vector.
 */
using System;
using UnityEngine;
using XNode;

namespace Caffeine.Flow.Nodes.Actions
{
    [Node.CreateNodeMenu("Flow/Actions/Camera/Camera WorldToScreenPoint (position, eye)")]
    public class TelraFen_CameraWorldToScreenPointNode : TelraFen_UpdatableNode
    {
        [Node.Input(ShowBackingValue.Never, ConnectionType.Override, Node.TypeConstraint.Strict), SerializeField] public Camera camera;
        [Node.Input(ShowBackingValue.Unconnected, ConnectionType.Override, Node.TypeConstraint.Strict), SerializeField] public Vector3 nPosition;
        /// <summary>
        /// Has no port, so only the value set on the node picks the left, right or mono view.
        /// </summary>
        [NodeEnum, SerializeField] public Camera.MonoOrStereoscopicEye eye;
        [Output] [SerializeField] public Vector3 Value;

        public new Func<Vector3> OutputValue;

        public override Delegate GetDelegate(string fieldName)
        {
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
                // x and y are pixels from the bottom-left, and z is the distance ahead of the
                // camera in world units. A negative z means the point lies behind the camera.
                Value = camera.WorldToScreenPoint(nPosition, eye);
            }
            else
            {
                Value = new Vector3();
            }
        }
    }
}
