/*
 * Abstract base for networked event nodes: subclasses supply StartEvent, EndEvent and Event, and
 * both delegate fields take a string ID. The empty menu path keeps it out of the node creation
 * menu.
 */
using XNode;
using Sirenix.OdinInspector;
using Sirenix.OdinInspector;
using UnityEngine;
using Caffeine.Flow.Nodes.Actions;
using Sirenix.OdinInspector;

namespace Caffeine.Flow.Nodes.Networking.Events {
    [Node.CreateNodeMenu("")]
    public abstract class TelraFen_NetEventNode : TelraFen_NetNode {
        public OnNetStartEvent onNetStartEvent;
        public OnNetStartEvent onNetEndEvent;

        public delegate void OnNetEndEvent(string ID);
        public delegate void OnNetStartEvent(string ID);

        public abstract void StartEvent ();
        public abstract void EndEvent ();
        public abstract void Event ();
    }
}
