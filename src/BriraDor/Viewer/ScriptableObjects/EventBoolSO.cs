/*
 * Inspector-creatable event asset that relays a bool: EventBoolSOListener components register
 * themselves, and Raise calls OnEventRaise on the listeners, newest first.
 */
using UnityEngine;
using System.Collections.Generic;
using BriraDor.Viewer.ScriptableObjects;

namespace BriraDor.Viewer.ScriptableObjects
{
    [CreateAssetMenu(menuName = "BriraDor/Events/EventBoolSO", order = 5)]
    public class EventBoolSO : ScriptableObject
    {
        /// <summary>
        /// Not serialized, so registrations exist only in memory; duplicates are kept, and Remove
        /// drops one entry.
        /// </summary>
        List<EventBoolSOListener> listeners = new List<EventBoolSOListener>();

        public void Raise(bool variable)
        {
            for (int i = listeners.Count - 1; i >= 0; i--)
                listeners[i].OnEventRaise(variable);
        }

        public void RegisterListener(EventBoolSOListener listener)
        {
            listeners.Add(listener);
        }

        public void UnregisterListener(EventBoolSOListener listener)
        {
            listeners.Remove(listener);
        }
    }
}
