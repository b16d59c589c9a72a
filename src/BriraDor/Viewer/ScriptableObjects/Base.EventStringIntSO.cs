namespace BriraDor.Viewer.ScriptableObjects
{
	/// <summary>
	/// <para>Namespace: BriraDor.Viewer.ScriptableObjects</para>
	/// <para>Class: <c>EventStringIntSO</c></para>
	/// <para>Description: A simple event system (pub sub) for passing
	/// values between MonoBehaviors. You can create common
	/// game events from the CreateMenu -> BriraDor -> EventStringIntSO
	/// </para>
	/// </summary>
    [UnityEngine.CreateAssetMenu(
        menuName = "BriraDor/Events/EventStringIntSO",
        order = 7)]
    public class EventStringIntSO : UnityEngine.ScriptableObject
    {
        /// <summary>
        /// Listeners are kept in registration order; duplicate registrations mean duplicate calls.
        /// </summary>
        private System.Collections.Generic.List<EventStringIntSOListener> listeners =
            new System.Collections.Generic.List<
                EventStringIntSOListener>();

        public void Raise(string variable1, int variable2)
        {
            // Walking from the end keeps the loop valid when a listener removes itself mid-raise.
            for (int i = listeners.Count - 1; i >= 0; i--)
            {
                listeners[i].OnEventRaise(variable1, variable2);
            }
        }

        public void RegisterListener(
            EventStringIntSOListener listener)
        {
            listeners.Add(listener);
        }

        public void UnregisterListener(
            EventStringIntSOListener listener)
        {
            // Removing an unregistered listener is a no-op; only the first occurrence is removed.
            listeners.Remove(listener);
        }
    }
}
