/*
 * Listens to one EventFloatSO from OnEnable to OnDisable and invokes Response with each float the
 * asset raises.
 */
using UnityEngine;
using UnityEngine.Events;

namespace BriraDor.Viewer.ScriptableObjects
{
    public class EventFloatSOListener : MonoBehaviour
    {
        public EventFloatSO Event;
        public FloatUnityEvent Response;

        void OnEnable()
        {
            Event.RegisterListener(this);
        }

        /// <summary>
        /// Unregistering here matches the OnEnable registration, so the asset never calls a
        /// disabled component.
        /// </summary>
        void OnDisable()
        {
            Event.UnregisterListener(this);
        }

        public void OnEventRaise(float variable)
        {
            Response.Invoke(variable);
        }
    }

    [System.Serializable]
    public class FloatUnityEvent : UnityEvent<float>
    {
    }
}
