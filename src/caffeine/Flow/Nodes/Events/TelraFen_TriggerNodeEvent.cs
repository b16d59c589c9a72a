/*
 * Runs a flow branch for a chosen TriggerEventType on a GameObject and exposes the other
 * GameObject passed to ColliderEvent as an output. Setup attaches a TelraFen_TriggerEvent
 * component that carries this node and the type. ColliderEvent stores the other object, runs setup
 * lazily and then fires the next node.
 */
using System;
using Caffeine.Flow.Nodes.Actions;
using Caffeine.Flow.Scripts;
using UnityEngine;
using XNode;

namespace Caffeine.Flow.Nodes.Events
{
    [CreateNodeMenu("Flow/Events/Trigger Event")]
    public class TelraFen_TriggerNodeEvent : TelraFen_EventNode
    {
        [NodeEnum] public TriggerEventType eventType;

        [Input(typeConstraint = TypeConstraint.Inherited, connectionType = ConnectionType.Override)]
        public GameObject gameObject;

        private TelraFen_TriggerEvent triggerObject;
        
        [Output]
        public GameObject otherGameObject;
        
        private Func<GameObject> output;

        /// <summary>
        /// One cached delegate serves every output request, whatever fieldName is, and returns
        /// otherGameObject.
        /// </summary>
        public override Delegate GetDelegate(string fieldName)
        {
            output ??= Output;
            return output;
        }

        public GameObject Output()
        {
            return otherGameObject;
        }

        public override void InitializeEventConnectedNodes()
        {
            // Output Connections
            NodePort entryPort = GetOutputPort("entry");
            _nextNode = entryPort.node == null || entryPort.Connection == null
                ? null
                : (TelraFen_UpdatableNode)entryPort.Connection.node;

            // Input Connections
            NodePort varPort = GetInputPort("gameObject");
            // A wired GameObject replaces the inline one; if neither is set, setup stops and is
            // tried again on the next ColliderEvent.
            if (varPort.Connection != null) gameObject = GetInputValue<GameObject>("gameObject");

            if (gameObject == null) return;
            triggerObject = gameObject.AddComponent<TelraFen_TriggerEvent>();
            triggerObject.node = this;
            triggerObject.type = eventType;
            initialized = true;
        }

        public void ColliderEvent(GameObject gO)
        {
            // Stored before lazy setup and before the next node runs, so downstream reads see this
            // call's object even on the first call.
            otherGameObject = gO;
            
            if (!initialized) InitializeEventConnectedNodes();
            if (_nextNode != null) _nextNode.Event();
        }
    }
}
