/*
 * Component bridge from an EventAlertSO asset to a UnityEvent: it joins the asset's listener list
 * while enabled and forwards each raised Alert to Response.
 */
using UnityEngine;
using UnityEngine.Events;
using BriraDor.Viewer.Utilities;

namespace BriraDor.Viewer.ScriptableObjects
{
    public class EventAlertSOListener : MonoBehaviour
    {
        public EventAlertSO Event;
        public AlertUnityEvent Response;

        /// <summary>
        /// Pairing with OnDisable keeps disabled or destroyed components out of the event's list.
        /// </summary>
        void OnEnable()
        {
            Event.RegisterListener(this);
        }

        void OnDisable()
        {
            Event.UnregisterListener(this);
        }

        public void OnEventRaise(Alert variable)
        {
            Response.Invoke(variable);
        }
    }

    [System.Serializable]
    public class AlertUnityEvent : UnityEvent<Alert>
    {
    }
}
