/*
 * ScriptableObject event that broadcasts a GameObject, which may be null, to registered
 * EventGameObjectSOListener components, newest first; any script holding the asset can raise it.
 */
using UnityEngine;
using BriraDor.Viewer.ScriptableObjects;
using System.Collections.Generic;

namespace BriraDor.Viewer.ScriptableObjects
{
    [CreateAssetMenu(menuName = "BriraDor/Events/EventGameObjectSO", order = 2)]
    public class EventGameObjectSO : ScriptableObject
    {
        List<EventGameObjectSOListener> listeners = new List<EventGameObjectSOListener>();

        public void Raise(GameObject objectToSend)
        {
            for (int i = listeners.Count - 1; i >= 0; i--)
                listeners[i].OnEventRaise(objectToSend);
        }

        public void RegisterListener(EventGameObjectSOListener listener)
        {
            // No duplicate check: a listener registered twice receives each raise twice, and one
            // unregister removes only one entry.
            listeners.Add(listener);
        }

        public void UnregisterListener(EventGameObjectSOListener listener)
        {
            listeners.Remove(listener);
        }
    }
}
