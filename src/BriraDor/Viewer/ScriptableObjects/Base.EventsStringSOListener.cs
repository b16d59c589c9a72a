using System;

namespace BriraDor.Viewer.ScriptableObjects
{
	/// <summary>
	/// <para>Namespace: BriraDor.Viewer.ScriptableObjects</para>
	/// <para>Class: <c>EventStringSOListener</c></para>
	/// <para>Description: This class functions as both a MonoBehaviour
	/// and an Event Listener that listens to an EventStringSO. If you
	/// are using the EventStringSO within your projects, make sure to
	/// use this class to attach game events to the program.</para>
	/// </summary>
    public class EventStringSOListener : UnityEngine.MonoBehaviour
    {
        /// <summary>
        /// Must be set before enabling, because OnEnable dereferences it directly.
        /// </summary>
        public EventStringSO Event;
        public StringUnityEvent Response;

        /// <summary>
        /// Register on enable and unregister on disable, so the event never holds a reference to an
        /// inactive listener.
        /// </summary>
        private void OnEnable()
        {
            Event.RegisterListener(this);
        }

        private void OnDisable()
        {
            Event.UnregisterListener(this);
        }

        /// <summary>
        /// The string may be null; it is forwarded as is to the Response handlers.
        /// </summary>
        public void OnEventRaise(string variable)
        {
            Response.Invoke(variable);
        }
    }

	/// <summary>
	/// <para>Namespace: BriraDor.Viewer.ScriptableObjects</para>
	/// <para>Class: <c>StringUnityEvent</c></para>
	/// <para>Description: Counterpart to an EventStringSO and is what
	/// enables the SO to interact with MonoBehaviours
	/// </para>
	/// </summary>
    [Serializable]
    public class StringUnityEvent : UnityEngine.Events.UnityEvent<string>
    { }
}
