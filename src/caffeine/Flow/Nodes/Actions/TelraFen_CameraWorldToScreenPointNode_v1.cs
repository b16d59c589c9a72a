/*
 * Projects a world-space point onto the screen through a camera, as a graph node without an eye
 * option. Each call of the delegate from GetDelegate runs Main. Main refreshes the inputs from
 * their connections and writes the projection to Value. With no camera, Value falls back to the
 * zero vector.
 */
using System;
using UnityEngine;
using XNode;

namespace Caffeine.Flow.Nodes.Actions
{
    [Node.CreateNodeMenu("Flow/Actions/Camera/Camera WorldToScreenPoint (position)")]
    public class TelraFen_CameraWorldToScreenPointNode_v1 : TelraFen_UpdatableNode
    {
        [Node.Input(ShowBackingValue.Never, ConnectionType.Override, Node.TypeConstraint.Strict), SerializeField] public Camera camera;
        [Node.Input(ShowBackingValue.Unconnected, ConnectionType.Override, Node.TypeConstraint.Strict), SerializeField] public Vector3 nPosition;
        [Output] [SerializeField] public Vector3 Value;

        public new Func<Vector3> OutputValue;

        public override Delegate GetDelegate(string fieldName)
        {
            // The ??= builds the delegate on the first request only, so every caller shares one
            // instance bound to this node.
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
                // A point 10 units straight ahead of a camera rendering 1920 by 1080 pixels gives
                // (960, 540, 10).
                Value = camera.WorldToScreenPoint(nPosition);
            }
            else
            {
                Value = new Vector3();
            }
        }
    }
}
