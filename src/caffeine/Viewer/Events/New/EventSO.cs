/*
 * An EventSO asset holds a public Action<T> that senders invoke directly; EventListenerSO attaches
 * while enabled and passes each payload to a UnityEvent set in the inspector.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

namespace Caffeine.Viewer.Events.New
{
    public class EventSO<T> : ScriptableObject
    {
        public Action<T> Event;
    }
    
    public class EventListenerSO<T> : MonoBehaviour
    {
        [SerializeField] private EventSO<T> _event;
        [SerializeField] private UnityEvent<T> _onEventTriggered;

        private Action<T> _eventTriggeredAction;
	
        private void Awake()
        {
            // Built once in Awake, so OnDisable removes the same delegate that OnEnable added.
            _eventTriggeredAction = (v) => _onEventTriggered.Invoke(v);
        }
	
        private void OnEnable()
        {
            _event.Event += _eventTriggeredAction;
        }

        private void OnDisable()
        {
            _event.Event -= _eventTriggeredAction;
        }
    }
}
