/*
 * Forwards the GameObject this object collides with to its node's ColliderEvent, for only the
 * phase chosen in type; with OnStay that happens each physics step for every touching collider.
 */
using UnityEngine;
using Caffeine.Flow.Nodes.Events;

namespace Caffeine.Flow.Scripts
{
    public class TelraFen_CollisionEvent : MonoBehaviour
    {
        public TelraFen_CollisionNodeEvent node;
        public CollisionEventType type;

        public void OnCollisionEnter(Collision other)
        {
            if( type == CollisionEventType.OnEnter) {
                node.ColliderEvent(other.gameObject);
            }
        }

        public void OnCollisionExit(Collision other)
        {
            if( type == CollisionEventType.OnExit) {
                node.ColliderEvent(other.gameObject);
            }
        }

        public void OnCollisionStay(Collision other)
        {
            if( type == CollisionEventType.OnStay) {
                node.ColliderEvent(other.gameObject);
            }
        }
    }
}
