/*
 * Fires the connected flow when the NodeEventSO it listens to is raised. Initialization repeats
 * the base port wiring, then registers the node with flowEvent and marks it initialized, and
 * OnDestroy unregisters it. InitEvent re-reads the enabled input on every call when that port is
 * connected.
 */
using UnityEngine;
using UnityEditor;
using XNode;
using XNodeEditor;
using Caffeine.Flow.Nodes.Actions;
using Caffeine.ScriptableObjects;

namespace Caffeine.Flow.Nodes.Events
{
    [CreateNodeMenu("Flow/Events/Flow Event Listener")]
    public class TelraFen_EventListenerNode : TelraFen_EventNode
    {
        public NodeEventSO flowEvent;

        public override void InitializeEventConnectedNodes()
        {
            #region Base Event Behavior
            // Get enabled node
            var priorEnabledPort = GetInputPort("enabled");
            _enabledNode = priorEnabledPort.Connection != null ? priorEnabledPort.Connection.node : null;
            if (_enabledNode == null)
            {
                _allowEvent = true; // Default to true if there is no enabled node.
            }
            else if (GetInputValue("enabled", false))
            {
                // When the enabled input reads false, _allowEvent keeps its previous value.
                // InitEvent reads the input again anyway when that port is connected.
                _allowEvent = GetInputValue("enabled", false);
            }

            // Get entry node
            var nextNodePort = GetOutputPort("entry");
            _nextNode = nextNodePort.Connection != null ? nextNodePort.Connection.node as TelraFen_UpdatableNode : null;
            #endregion

            // A null flowEvent skips registration but still marks the node initialized, so no
            // later InitEvent registers it.
            if(flowEvent != null) flowEvent.RegisterListener(this);

            initialized = true;
        }

        public override void InitEvent()
        {
            if (!initialized) InitializeEventConnectedNodes();

            if (_enabledNode != null)
            {
                _allowEvent = GetInputValue("enabled", false);
            }

            if (_allowEvent && _nextNode != null)
            {
                _nextNode.Event();
            }
        }

        public void OnDestroy()
        {
            if (flowEvent != null) flowEvent.UnregisterListener(this);
        }
    }
}
