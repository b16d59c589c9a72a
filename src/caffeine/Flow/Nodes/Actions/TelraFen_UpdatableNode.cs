using System;
using Newtonsoft.Json.Linq;
using UnityEngine;
using XNode;

namespace Caffeine.Flow.Nodes.Actions
{
    /// <summary>
    /// A node in an execution chain. Event runs this node's Main and then passes control along the
    /// exit connection.
    /// </summary>
    public abstract class TelraFen_UpdatableNode : TelraFen_Node
    {
        public int customWidth = 208;
        [Input(typeConstraint = TypeConstraint.Strict, connectionType = ConnectionType.Multiple)] [SerializeField] public EventPort entry;
        [Output(backingValue = ShowBackingValue.Never, typeConstraint = TypeConstraint.Strict, connectionType = ConnectionType.Override)] [SerializeField] public EventPort exit;

        private TelraFen_UpdatableNode _nextNode;
        public bool initialized;

        public abstract void Main();

        public virtual void Event()
        {
            // The next node is looked up on the first Event, and again while none is cached. Wiring
            // changed after a next node is cached is not picked up while initialized stays true.
            if (!initialized || _nextNode == null) InitializeConnectedNodes();
            Main();
            Next();
        }

        public void Next()
        {
            if(_nextNode != null && initialized)
            {
                _nextNode.Event(); 
            }
        }

        public void InitializeConnectedNodes()
        {
            // A missing exit connection leaves the next node null, so the chain ends here. The
            // cast throws if exit is wired to a node that is not an updatable node.
            _nextNode = (TelraFen_UpdatableNode)GetOutputPort("exit").Connection?.node;
            initialized = true;
        }
    }
    
    [Serializable] public class EventPort {} // Just a serializable class to be used as a port type
}
