/*
 * Event channel asset: listeners register themselves with it, and Raise passes a step-loaded node
 * to each registered listener.
 */
using System.Collections.Generic;

using Caffeine.Flow.Nodes.Events;

using UnityEngine;
using UnityEngine.Events;

namespace Caffeine.Runtime.ScriptableObjects
{
    [CreateAssetMenu(menuName = "BriraDor/Events/EventStepLoadedNodeSO", order = 4)]
    public class EventStepLoadedNodeSO : ScriptableObject
    {
        /// The list of listeners that this event will notify if it is raised.
        private readonly List<EventStepLoadedNodeSOListener> listeners = new List<EventStepLoadedNodeSOListener>();

        public void Raise(TelraFen_OnStepLoadedEventNode variable)
        {
            // The loop walks backwards so a listener can unregister itself during its callback
            // without another listener being skipped.
            for (int i = listeners.Count - 1; i >= 0; i--)
                listeners[i].OnEventRaise(variable);
        }

        /// <summary>
        /// Duplicates are not filtered, so a listener added twice is called twice.
        /// </summary>
        public void RegisterListener(EventStepLoadedNodeSOListener listener) { listeners.Add(listener); }

        public void UnregisterListener(EventStepLoadedNodeSOListener listener) { listeners.Remove(listener); }
    }
}
