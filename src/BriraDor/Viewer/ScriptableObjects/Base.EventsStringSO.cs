namespace BriraDor.Viewer.ScriptableObjects
{
	/// <summary>
	/// <para>Namespace: BriraDor.Viewer.ScriptableObjects</para>
	/// <para>Class: <c>EventStringSO</c></para>
	/// <para>Description: A simple event system (pub sub) for passing
	/// values between MonoBehaviors. You can create common
	/// game events from the CreateMenu -> BriraDor -> EventStringSO
	/// </para>
	/// </summary>
    [UnityEngine.CreateAssetMenu(
        menuName = "BriraDor/Events/EventStringSO",
        order = 3)]
    public class EventStringSO : UnityEngine.ScriptableObject
    {
        /// <summary>
        /// Listeners are kept in registration order; the same listener added twice is notified
        /// twice.
        /// </summary>
        private System.Collections.Generic.List<EventStringSOListener> listeners =
            new System.Collections.Generic.List<
                EventStringSOListener>();

        public void Raise(string variable)
        {
            // Reverse iteration keeps indices valid when a listener unregisters during the
            // callback.
            for (int i = listeners.Count - 1; i >= 0; i--)
            {
                listeners[i].OnEventRaise(variable);
            }
        }

        public void RegisterListener(
            EventStringSOListener listener)
        {
            listeners.Add(listener);
        }

        public void UnregisterListener(
            EventStringSOListener listener)
        {
            // Remove deletes only the first match and is harmless if the listener is absent.
            listeners.Remove(listener);
        }
    }
}
