/*
 * Watches one specific GameObject, gameObjectB, entering and leaving this object's trigger and
 * turns that into events for its networked trigger node. Colliders of any other object are
 * ignored; insideTrigger makes enter and exit act once each and drives the stay step.
 */
using UnityEngine;
using Caffeine.Flow.Nodes.Networking.Events;

namespace Caffeine.Flow.Scripts.Networking
{
    public class TelraFen_NetTriggerEvent : MonoBehaviour
    {
        public TelraFen_NetTriggerNodeEvent node;
        public TriggerEventType type;
        public bool insideTrigger = false;

        public GameObject gameObjectB;

        /// <summary>
        /// Stay events come once per rendered frame from Update, not once per physics step as
        /// OnTriggerStay calls would.
        /// </summary>
        void Update()
        {
            if( insideTrigger == true ) {
                OnStay();
            }
        }

        public void OnTriggerEnter(Collider other)
        {

            if( other.gameObject == gameObjectB && insideTrigger == false ) {
                insideTrigger = true;
                if( node != null && node.onNetStartEvent != null ) node.onNetStartEvent.Invoke(node.idString);
                if( type == TriggerEventType.OnEnter) {
                    node.Event();
                }
            }
        }

        public void OnTriggerExit(Collider other)
        {
            if( other.gameObject == gameObjectB && insideTrigger == true ) {
                insideTrigger = false;
                if( node != null && node.onNetEndEvent != null ) node.onNetEndEvent.Invoke(node.idString);
                if( type == TriggerEventType.OnExit) {
                    node.Event();
                }
            }
        }

        public void OnStay()
        {
            if( type == TriggerEventType.OnStay) {
                node.Event();
            }
        }

        /// <summary>
        /// Disabling clears the flag without the end callback or an OnExit event.
        /// </summary>
        public void OnDisable()
        {
            insideTrigger = false;
        }
    }
}
