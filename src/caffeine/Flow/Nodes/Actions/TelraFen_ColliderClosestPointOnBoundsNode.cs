/*
 * Finds the point on a collider's bounding box nearest to a given position, as a graph node. Each
 * call of the delegate from GetDelegate runs Main. Main pulls connected position and collider
 * inputs into the serialized fields and stores the result in value. With no collider, value is the
 * zero vector.
 */
using System;
using UnityEngine;
using XNode;

namespace Caffeine.Flow.Nodes.Actions
{
    [Node.CreateNodeMenu("Flow/Actions/Collider/Collider ClosestPointOnBounds (position)")]
    public class TelraFen_ColliderClosestPointOnBoundsNode : TelraFen_UpdatableNode
    {
        [Node.Input(ShowBackingValue.Never, ConnectionType.Override, Node.TypeConstraint.Strict), SerializeField] public Collider collider;
        [Node.Input(ShowBackingValue.Unconnected, ConnectionType.Override, Node.TypeConstraint.Strict), SerializeField] public Vector3 nPosition;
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
                // Uses the collider's axis-aligned bounding box, not its shape. For bounds centred
                // at the origin with size 2, (5, 0, 0) gives (1, 0, 0), and a point inside comes
                // back unchanged.
                value = collider.ClosestPointOnBounds(nPosition);
            }
            else
            {
                // A result at the origin is also a valid point, so a missing collider cannot be
                // told apart from that result by value alone.
                value = new Vector3();
            }
        }
    }
}
