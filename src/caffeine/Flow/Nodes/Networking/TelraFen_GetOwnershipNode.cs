/*
 * Asks the networked action manager to take ownership of a GameObject when the flow runs this
 * node. The object comes from the connected input port, or from the node's own field when the port
 * is unconnected.
 */
using Caffeine.Flow.Graphs;
using Caffeine.Flow.Nodes.Actions;
using UnityEngine;
using XNode;

namespace Caffeine.Flow.Nodes.Networking
{
    [Node.CreateNodeMenu("Flow/Networking/Get Net Ownership")]
    public class TelraFen_GetOwnershipNode : TelraFen_NetActionNode
    {
        [Node.Input(backingValue = Node.ShowBackingValue.Unconnected, typeConstraint = Node.TypeConstraint.Strict, dynamicPortList = false, connectionType = Node.ConnectionType.Override)]
        public GameObject gameObject;

        public override void Main()
        {
            NodePort inputPort = GetInputPort("gameObject");
            if (inputPort.Connection != null)
            {
                gameObject = GetInputValue("gameObject", (GameObject)null);
            }

            // Without a network manager nothing happens, because this node has no local fallback.
            if (gameObject != null && netNodeActionManager != null)
            {
                netNodeActionManager.GetOwnership(gameObject);
            }
        }
    }
}
