namespace BriraDor.Viewer.ScriptableObjects
{
	/// <summary>
	/// <para>Namespace: BriraDor.Viewer.ScriptableObjects</para>
	/// <para>Class: <c>EventSOListener</c></para>
	/// <para>Description: This class functions as both a MonoBehaviour
	/// and an Event Listener that listens to an EventSO. If you are
	/// using the EventSO within your projects, make sure to use this
	/// class to attach game events to the program.</para>
	/// </summary>
    public class EventSOListener : UnityEngine.MonoBehaviour
    {
        public EventSO Event;
        public UnityEngine.Events.UnityEvent Response;

        private void OnEnable()
        {
            // A null Event is skipped so the component can be enabled before DelayedSet supplies
            // one.
            if (Event == null) return;
            Event.RegisterListener(this);
        }

        private void OnDisable()
        {
            if (Event == null) return;
            Event.UnregisterListener(this);
        }

        public void OnEventRaise()
        {
            // A null Response is allowed and simply does nothing.
            Response?.Invoke();
        }

        /// <summary>
        /// DelayedSet does not register with the new event; registration only happens in OnEnable,
        /// so call it before enabling, or disable and re-enable afterwards.
        /// </summary>
        public void DelayedSet(EventSO e, UnityEngine.Events
            .UnityEvent r)
        {
            Event = e;
            Response = r;
        }
    }
}
