/*
 * Connects the event asset to a serialized UnityEvent. It registers while enabled and forwards
 * each raised node to Response.
 */
using Caffeine.Flow.Nodes.Events;

using UnityEngine;

namespace Caffeine.Runtime.ScriptableObjects
{
    public class EventStepLoadedNodeSOListener : MonoBehaviour
    {
		public EventStepLoadedNodeSO Event;

		public StepLoadedNodeUnityEvent Response;

		/// <summary>
		/// Event must be assigned before this component is enabled.
		/// </summary>
		private void OnEnable() { Event.RegisterListener(this); }

		private void OnDisable() { Event.UnregisterListener(this); }

		public void OnEventRaise(TelraFen_OnStepLoadedEventNode variable) { Response.Invoke(variable); }
	}
}
