/*
 * Converts a viewport point to a world-space point through a camera for a chosen eye, as a graph
 * node. Each call of the delegate from GetDelegate runs Main. Main pulls connected position and
 * camera inputs into the serialized fields and then writes the conversion into Value. Without a
 * camera, Value is the zero vector instead.
 */
using System;
using UnityEngine;
using XNode;

namespace Caffeine.Flow.Nodes.Actions
{
    [Node.CreateNodeMenu("Flow/Actions/Camera/Camera ViewportToWorldPoint (position, eye)")]
    public class TelraFen_CameraViewportToWorldPointNode : TelraFen_UpdatableNode
    {
        [Node.Input(ShowBackingValue.Never, ConnectionType.Override, Node.TypeConstraint.Strict), SerializeField] public Camera camera;
        [Node.Input(ShowBackingValue.Unconnected, ConnectionType.Override, Node.TypeConstraint.Strict), SerializeField] public Vector3 nPosition;
        /// <summary>
        /// Not a port, so the eye can only be set on the node itself; it picks the left, right or
        /// mono view used by the conversion.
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
                // z is the world-space distance from the camera, so (0.5, 0.5, 10) gives the point
                // 10 units ahead at the centre of the view.
                Value = camera.ViewportToWorldPoint(nPosition, eye);
            }
            else
            {
                Value = new Vector3();
            }
        }
    }
}
