/*
 * Maps a viewport point to screen pixels through a camera, as a graph node. The delegate from
 * GetDelegate runs Main on every call. Main refreshes the position and camera fields from any
 * connections and then writes the result to Value. A missing camera gives the zero vector.
 */
using System;
using UnityEngine;
using XNode;

namespace Caffeine.Flow.Nodes.Actions
{
    [Node.CreateNodeMenu("Flow/Actions/Camera/Camera ViewportToScreenPoint (position)")]
    public class TelraFen_CameraViewportToScreenPointNode : TelraFen_UpdatableNode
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
                // Only a connected port overwrites the field, so an unconnected position keeps the
                // value typed on the node, and a pulled value stays in the field afterwards.
                nPosition = GetInputValue<Vector3>("nPosition");
            }
            
            var camera_port2 = GetInputPort("camera").Connection;
            
            if (camera_port2 != null)
            {
                camera = GetInputValue<Camera>("camera");
            }
                    
            if (camera != null)
            {
                // Viewport (0, 0) is bottom-left and (1, 1) is top-right. On a camera rendering
                // 1920 by 1080 pixels, (0.5, 0.5, 5) gives (960, 540, 5).
                Value = camera.ViewportToScreenPoint(nPosition);
            }
            else
            {
                Value = new Vector3();
            }
        }
    }
}
