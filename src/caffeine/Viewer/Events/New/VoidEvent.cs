/*
 * Event asset without a payload: Invoke raises the Action and does nothing when nobody is
 * subscribed, and VoidEventListener forwards each raise to a UnityEvent while enabled.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

namespace Caffeine.Viewer.Events.New
{
    [CreateAssetMenu(fileName = "NewEvent.asset", menuName = "Caffeine/Events/New/Void")]
    public class VoidEvent : ScriptableObject
    {
        public Action Event;
        
        public void Invoke() => Event?.Invoke();
    }

    public class VoidEventListener : MonoBehaviour
    {
        [SerializeField] private VoidEvent _event;
        [SerializeField] private UnityEvent _onEventTriggered;

        private Action _eventTriggeredAction;
	
        private void Awake()
        {
            // Cached once, so the delegate removed in OnDisable matches the one added in OnEnable.
            _eventTriggeredAction = () => _onEventTriggered.Invoke();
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
