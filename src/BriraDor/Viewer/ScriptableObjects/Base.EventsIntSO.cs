namespace BriraDor.Viewer.ScriptableObjects
{
	/// <summary>
	/// <para>Namespace: BriraDor.Viewer.ScriptableObjects</para>
	/// <para>Class: <c>EventIntSO</c></para>
	/// <para>Description: A simple event system (pub sub) for passing int
	/// values between MonoBehaviors. You can create common
	/// game events from the CreateMenu -> BriraDor -> EventIntSO
	/// </para>
	/// </summary>
    [UnityEngine.CreateAssetMenu(
        menuName = "BriraDor/Events/EventIntSO",
        order = 4)]
    public class EventIntSO : UnityEngine.ScriptableObject
    {
        /// <summary>
        /// Listeners are kept in registration order; a listener registered twice sits in the list
        /// twice and is called twice per raise.
        /// </summary>
        private System.Collections.Generic.List<EventIntSOListener> listeners =
            new System.Collections.Generic.List<
                EventIntSOListener>();

        public void Raise(int variable)
        {
            // Iterating backwards lets a listener unregister itself during its own callback
            // without skipping the next one, since removal only shifts later indices.
            for (int i = listeners.Count - 1; i >= 0; i--)
            {
                listeners[i].OnEventRaise(variable);
            }
        }

        public void RegisterListener(
            EventIntSOListener listener)
        {
            listeners.Add(listener);
        }

        public void UnregisterListener(
            EventIntSOListener listener)
        {
            // Remove drops only the first match and does nothing if the listener was never added.
            listeners.Remove(listener);
        }
    }
}
