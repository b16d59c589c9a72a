/*
 * Destroys a GameObject when the flow runs this node. The target is the connected input's value or
 * the node's own field, and a null target stops the node. The networked manager is tried first,
 * then the local one. With neither set, the object is destroyed directly with Unity's Destroy.
 */
using UnityEngine;
using XNode;
using Caffeine.Flow.Graphs;
using Caffeine.Flow.Nodes.Actions;

namespace Caffeine.Flow.Nodes.Networking
{
    [Node.CreateNodeMenu("Flow/Networking/Net Destroy")]
    public class TelraFen_NetDestroyNode : TelraFen_NetActionNode
    {
        [Node.Input(backingValue = Node.ShowBackingValue.Unconnected, typeConstraint = Node.TypeConstraint.Strict, dynamicPortList = false, connectionType = Node.ConnectionType.Override)]
        public GameObject gameObject;

        public override void Main()
        {
            gameObject = GetInputPort("gameObject").IsConnected ? GetInputValue("gameObject", (GameObject)null) : gameObject;
            if (gameObject == null) return;

            if (netNodeActionManager != null)
            {
                netNodeActionManager.NetDestroy(gameObject, idString);
            }
            else if (localNodeActionManager != null)
            {
                localNodeActionManager.NetDestroy(gameObject, idString);
            }
            else
            {
                //Not connected to a server so just destroy locally
                GameObject.Destroy(gameObject);
            }
        }
    }
}
