/*
 * Converts a viewport point to a world-space point through a camera, as a graph node, with no eye
 * setting. Reading the delegate from GetDelegate runs Main. Main pulls any connected position and
 * camera into the serialized fields and then stores the conversion in Value. With no camera, Value
 * is the zero vector.
 */
using System;
using UnityEngine;
using XNode;

namespace Caffeine.Flow.Nodes.Actions
{
    [Node.CreateNodeMenu("Flow/Actions/Camera/Camera ViewportToWorldPoint (position)")]
    public class TelraFen_CameraViewportToWorldPointNode_v1 : TelraFen_UpdatableNode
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
                // A connected camera replaces the stored one, so after a disconnect the node keeps
                // using the last camera it pulled.
                camera = GetInputValue<Camera>("camera");
            }
                    
            if (camera != null)
            {
                // (1, 1, 2) gives the point 2 units ahead at the top-right of the view.
                Value = camera.ViewportToWorldPoint(nPosition);
            }
            else
            {
                Value = new Vector3();
            }
        }
    }
}
