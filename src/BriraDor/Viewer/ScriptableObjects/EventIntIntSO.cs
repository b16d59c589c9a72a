/*
 * Event asset carrying two ints: Raise passes both, in argument order, to each registered
 * EventIntIntSOListener through OnEventRaise, walking the list from newest to oldest.
 */
using UnityEngine;
using System.Collections.Generic;
using BriraDor.Viewer.ScriptableObjects;

namespace BriraDor.Viewer.ScriptableObjects
{
    [CreateAssetMenu(menuName = "BriraDor/Events/EventIntIntSO", order = 6)]
    public class EventIntIntSO : ScriptableObject
    {
        List<EventIntIntSOListener> listeners = new List<EventIntIntSOListener>();

        public void Raise(int variable1, int variable2)
        {
            // Backward iteration tolerates a listener removing itself mid-raise.
            for (int i = listeners.Count - 1; i >= 0; i--)
                listeners[i].OnEventRaise(variable1, variable2);
        }

        public void RegisterListener(EventIntIntSOListener listener)
        {
            listeners.Add(listener);
        }

        public void UnregisterListener(EventIntIntSOListener listener)
        {
            listeners.Remove(listener);
        }
    }
}
