/*
 * Registers with an EventIntIntSO while enabled and relays both raised ints, in the same order, to
 * the two-argument Response UnityEvent.
 */
using UnityEngine;
using UnityEngine.Events;

namespace BriraDor.Viewer.ScriptableObjects
{
    public class EventIntIntSOListener : MonoBehaviour
    {
        public EventIntIntSO Event;
        public IntIntUnityEvent Response;

        void OnEnable()
        {
            Event.RegisterListener(this);
        }

        void OnDisable()
        {
            Event.UnregisterListener(this);
        }

        public void OnEventRaise(int variable1, int variable2)
        {
            Response.Invoke(variable1, variable2);
        }
    }

    /// <summary>
    /// Concrete subclass that lets the Response field be a UnityEvent taking two ints.
    /// </summary>
    [System.Serializable]
    public class IntIntUnityEvent : UnityEvent<int, int>
    {
    }
}
