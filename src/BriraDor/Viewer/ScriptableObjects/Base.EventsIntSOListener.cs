using System;

namespace BriraDor.Viewer.ScriptableObjects
{
	/// <summary>
	/// <para>Namespace: BriraDor.Viewer.ScriptableObjects</para>
	/// <para>Class: <c>EventIntSOListener</c></para>
	/// <para>Description: This class functions as both a
	/// MonoBehaviour and an Event Listener that listens to an
	/// EventIntSO. If you are using the EventIntSO within your
	/// projects, make sure to use this class to attach game events
	/// to the program.</para>
	/// </summary>
    public class EventIntSOListener : UnityEngine.MonoBehaviour
    {
        /// <summary>
        /// Must be assigned before the component is enabled; OnEnable and OnDisable call it without
        /// a null check.
        /// </summary>
        public EventIntSO Event;
        public IntUnityEvent Response;

        /// <summary>
        /// Registration follows the enabled state, so a disabled listener receives no raises.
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
        /// Response is invoked without a null check, so it must be set in the Inspector or by code.
        /// </summary>
        public void OnEventRaise(int variable)
        {
            Response.Invoke(variable);
        }
    }

	/// <summary>
	/// <para>Namespace: BriraDor.Viewer.ScriptableObjects</para>
	/// <para>Class: <c>IntUnityEvent</c></para>
	/// <para>Description: Counterpart to an EventIntSO and is what
	/// enables the SO to interact with MonoBehaviours
	/// </para>
	/// </summary>
    [Serializable]
    public class IntUnityEvent : UnityEngine.Events.UnityEvent<int>
    { }
}
