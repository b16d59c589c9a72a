/*
 * Subscribes to its EventBoolSO while enabled and passes each raised bool straight to the Response
 * UnityEvent set up in the inspector.
 */
using UnityEngine;
using UnityEngine.Events;

namespace BriraDor.Viewer.ScriptableObjects
{
    public class EventBoolSOListener : MonoBehaviour
    {
        public EventBoolSO Event;
        public BoolUnityEvent Response;

        void OnEnable()
        {
            Event.RegisterListener(this);
        }

        void OnDisable()
        {
            Event.UnregisterListener(this);
        }

        public void OnEventRaise(bool variable)
        {
            Response.Invoke(variable);
        }
    }

    /// <summary>
    /// Concrete subclass that gives the bool-typed Response field a non-generic type.
    /// </summary>
    [System.Serializable]
    public class BoolUnityEvent : UnityEvent<bool>
    {
    }
}
