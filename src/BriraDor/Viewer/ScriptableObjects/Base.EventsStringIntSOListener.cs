using System;

namespace BriraDor.Viewer.ScriptableObjects
{
	/// <summary>
	/// <para>Namespace: BriraDor.Viewer.ScriptableObjects</para>
	/// <para>Class: <c>EventStringIntSOListener</c></para>
	/// <para>Description: This class functions as both a
	/// MonoBehaviour and an Event Listener that listens to an
	/// EventStringIntSO. If you are using the EventStringIntSO
	/// within your projects, make sure to use this class to attach
	/// game events to the program.</para>
	/// </summary>
    public class EventStringIntSOListener : UnityEngine.MonoBehaviour
    {
        /// <summary>
        /// Both Event and Response must be assigned; none of the methods below check for null.
        /// </summary>
        public EventStringIntSO Event;
        public StringIntUnityEvent Response;

        /// <summary>
        /// Subscription lasts only while the component is enabled.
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
        /// Both arguments are passed through unchanged and in the same order to every bound
        /// handler.
        /// </summary>
        public void OnEventRaise(string variable1, int variable2)
        {
            Response.Invoke(variable1, variable2);
        }
    }

	/// <summary>
	/// <para>Namespace: BriraDor.Viewer.ScriptableObjects</para>
	/// <para>Class: <c>StringIntUnityEvent</c></para>
	/// <para>Description: Counterpart to an EventStringIntSO and is what
	/// enables the SO to interact with MonoBehaviours
	/// </para>
	/// </summary>
    [Serializable]
    public class StringIntUnityEvent : UnityEngine.Events.UnityEvent<
        string, int>
    { }
}
