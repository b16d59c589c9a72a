/*
 * Holds a run-time list of EventFloatSOListener components and forwards a float to them when Raise
 * is called; the listeners manage their own membership.
 */
using BriraDor.Viewer.ScriptableObjects;
using System.Collections.Generic;
using UnityEngine;

namespace BriraDor.Viewer.ScriptableObjects
{
    [CreateAssetMenu(menuName = "BriraDor/Events/EventFloatSO", order = 9)]
    public class EventFloatSO : ScriptableObject
    {
        List<EventFloatSOListener> listeners = new List<EventFloatSOListener>();

        public void Raise(float variable)
        {
            // Iterating backward keeps the loop valid when a listener removes itself during
            // OnEventRaise, since only already-visited indices shift.
            for (int i = listeners.Count - 1; i >= 0; i--)
                listeners[i].OnEventRaise(variable);
        }

        public void RegisterListener(EventFloatSOListener listener)
        {
            listeners.Add(listener);
        }

        public void UnregisterListener(EventFloatSOListener listener)
        {
            listeners.Remove(listener);
        }
    }
}
