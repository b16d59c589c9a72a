// Stand-in for the xNode fork's NodeGraph (namespace XNode): a ScriptableObject holding its nodes, able to copy itself
// with its nodes and their connections re-pointed at the copies.
using System.Collections.Generic;
using UnityEngine;

namespace XNode
{
    public abstract class NodeGraph : ScriptableObject
    {
        public List<Node> nodes = new List<Node>();

        /// <summary>A copy of the graph holding copies of its nodes, connected to each other as the originals are.</summary>
        public virtual NodeGraph Copy()
        {
            NodeGraph graph = Instantiate(this);
            for (int i = 0; i < nodes.Count; i++)
            {
                if (nodes[i] == null) continue;
                Node.graphHotfix = graph;
                Node node = Instantiate(nodes[i]);
                node.graph = graph;
                graph.nodes[i] = node;
            }
            foreach (Node node in graph.nodes)
            {
                if (node == null) continue;
                foreach (NodePort port in node.Ports) port.Redirect(nodes, graph.nodes);
            }
            return graph;
        }

        /// <summary>Adds an unconnected copy of the node to this graph.</summary>
        public virtual Node CopyNode(Node original)
        {
            Node.graphHotfix = this;
            Node node = Instantiate(original);
            node.graph = this;
            node.ClearConnections();
            nodes.Add(node);
            return node;
        }

        /// <summary>Disconnects the node and takes it out of the graph.</summary>
        public virtual void RemoveNode(Node node)
        {
            node.ClearConnections();
            nodes.Remove(node);
        }
    }
}
