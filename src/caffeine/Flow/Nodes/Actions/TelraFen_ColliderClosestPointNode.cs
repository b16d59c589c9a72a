/*
 * Finds the point on a collider nearest to a given position, as a graph node. The delegate from
 * GetDelegate runs Main on each call. Main pulls connected position and collider inputs into the
 * serialized fields and writes the nearest point to the lowercase value field. If there is no
 * collider, value is the zero vector.
 */
using System;
using UnityEngine;
using XNode;

namespace Caffeine.Flow.Nodes.Actions
{
    [Node.CreateNodeMenu("Flow/Actions/Collider/Collider ClosestPoint (position) ")]
    public class TelraFen_ColliderClosestPointNode : TelraFen_UpdatableNode
    {
        [Node.Input(ShowBackingValue.Never, ConnectionType.Override, Node.TypeConstraint.Strict), SerializeField] public Collider collider;
        [Node.Input(ShowBackingValue.Unconnected, ConnectionType.Override, Node.TypeConstraint.Strict), SerializeField] public Vector3 nPosition;
        /// <summary>
        /// Lowercase here, unlike the camera nodes; the editor looks it up as "value".
        /// </summary>
        [Output] [SerializeField] public Vector3 value;

        public new Func<Vector3> OutputValue;

        public override Delegate GetDelegate(string fieldName)
        {
            OutputValue ??= GetValue;
            return OutputValue;
        }

        public Vector3 GetValue()
        {
            Main();
            return value;
        }

        public override void Main()
        {
            var camera_port = GetInputPort("nPosition").Connection;
            
            if (camera_port != null)
            {
                nPosition = GetInputValue<Vector3>("nPosition");
            }
            
            var camera_port2 = GetInputPort("collider").Connection;
            
            if (camera_port2 != null)
            {
                collider = GetInputValue<Collider>("collider");
            }
                    
            if (collider != null)
            {
                // A position inside the collider comes back unchanged. For a sphere of radius 1 at
                // the origin, (3, 0, 0) gives (1, 0, 0).
                value = collider.ClosestPoint(nPosition);
            }
            else
            {
                value = new Vector3();
            }
        }
    }
}
