using Sirenix.OdinInspector;

namespace BriraDor.Viewer.ScriptableObjects
{
    /// <summary>
	/// <para>Namespace: BriraDor.Viewer.ScriptableObjects</para>
	/// <para>Class: <c>EventSO</c></para>
	/// <para>Description: A simple event system (pub sub) for passing
	/// values between MonoBehaviors. You can create common
	/// game events from the CreateMenu -> BriraDor -> Events -> EventSO
	/// </para>
	/// </summary>
    [UnityEngine.CreateAssetMenu(
        menuName = "BriraDor/Events/EventSO",
        order = 0)]
    public class EventSO : UnityEngine.ScriptableObject
    {
        /// <summary>
        /// Holds the current subscribers; the list is not serialized, so it starts empty on each
        /// load.
        /// </summary>
        private System.Collections.Generic.List<EventSOListener> listeners =
            new System.Collections.Generic.List<
                EventSOListener>();
        
        /// <summary>
        /// The Odin button lets the event be raised from the Inspector for testing.
        /// </summary>
        [Button("Raise")]
        public void Raise()
        {
            // Backwards iteration tolerates listeners that unregister themselves while being
            // notified.
            for (int i = listeners.Count - 1; i >= 0; i--)
            {
                listeners[i].OnEventRaise();
            }
        }

        public void RegisterListener(EventSOListener listener)
        {
            listeners.Add(listener);
        }

        public void UnregisterListener(EventSOListener listener)
        {
            listeners.Remove(listener);
        }
    }
}
