/*
 * Maps a world-space point into viewport coordinates through a camera for a chosen eye, as a graph
 * node. The delegate from GetDelegate runs Main on each call. Main pulls connected position and
 * camera values into the serialized fields and then writes the mapping to Value. A missing camera
 * yields the zero vector.
 */
using System;
using UnityEngine;
using XNode;

namespace Caffeine.Flow.Nodes.Actions
{
    [Node.CreateNodeMenu("Flow/Actions/Camera/Camera WorldToViewportPoint (nPosition, eye)")]
    public class TelraFen_CameraWorldToViewportPointNode : TelraFen_UpdatableNode
    {
        [Node.Input(ShowBackingValue.Never, ConnectionType.Override, Node.TypeConstraint.Strict), SerializeField] public Camera camera;
        [Node.Input(ShowBackingValue.Unconnected, ConnectionType.Override, Node.TypeConstraint.Strict), SerializeField] public Vector3 nPosition;
        /// <summary>
        /// Set only on the node, since it has no port; it selects the left, right or mono view.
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
                Value = camera.WorldToViewportPoint(nPosition, eye);
            }
            else
            {
                Value = new Vector3();
            }
        }
    }
}
