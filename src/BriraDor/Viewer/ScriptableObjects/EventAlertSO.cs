/*
 * Asset-based event channel for Alert values: listener components add and remove themselves from
 * an in-memory list, and Raise passes the Alert to the registered listeners, newest first.
 */
using UnityEngine;
using BriraDor.Viewer.Utilities;
using BriraDor.Viewer.ScriptableObjects;
using System.Collections.Generic;

namespace BriraDor.Viewer.ScriptableObjects
{
    [CreateAssetMenu(menuName = "BriraDor/Events/EventAlertSO", order = 1)]
    public class EventAlertSO : ScriptableObject
    {
        List<EventAlertSOListener> listeners = new List<EventAlertSOListener>();

        public void Raise(Alert objectToSend)
        {
            // Looping from the last index down lets a listener unregister itself inside its
            // callback without the next listener being skipped.
            for (int i = listeners.Count - 1; i >= 0; i--)
                listeners[i].OnEventRaise(objectToSend);
        }

        public void RegisterListener(EventAlertSOListener listener)
        {
            listeners.Add(listener);
        }

        public void UnregisterListener(EventAlertSOListener listener)
        {
            listeners.Remove(listener);
        }
    }
}
