/*
 * Non-generic UnityEvent subclass for the node type, so Unity can serialize it and show it in the
 * inspector.
 */
using Caffeine.Flow.Nodes.Events;

using UnityEngine.Events;

namespace Caffeine.Runtime.ScriptableObjects
{
    [System.Serializable]
    public class StepLoadedNodeUnityEvent : UnityEvent<TelraFen_OnStepLoadedEventNode>
    {

    }
}
