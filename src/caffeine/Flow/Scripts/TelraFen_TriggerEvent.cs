/*
 * Forwards every collider entering, staying in or leaving this trigger to its node's
 * ColliderEvent, for only the phase chosen in type; nothing is filtered here, and stay fires each
 * physics step.
 */
using UnityEngine;
using Caffeine.Flow.Nodes.Events;

namespace Caffeine.Flow.Scripts
{
    public class TelraFen_TriggerEvent : MonoBehaviour
    {
        public TelraFen_TriggerNodeEvent node;
        public TriggerEventType type;

        public void OnTriggerEnter(Collider other)
        {
            if( type == TriggerEventType.OnEnter) {
                node.ColliderEvent(other.gameObject);
            }
        }

        public void OnTriggerExit(Collider other)
        {
            if( type == TriggerEventType.OnExit) {
                node.ColliderEvent(other.gameObject);
            }
        }

        public void OnTriggerStay(Collider other)
        {
            if( type == TriggerEventType.OnStay) {
                node.ColliderEvent(other.gameObject);
            }
        }
    }
}
