// Stand-in for the xNode fork's NodeGroup (namespace XNode.NodeGroups): a node framing the nodes placed inside its
// area, which it can hide and show together.
using UnityEngine;

namespace XNode.NodeGroups
{
    public class NodeGroup : Node
    {
        public int width = 400;
        public int height = 400;
        public bool hiddenGroup;

        public void HideGroupNodes(bool hide)
        {
            hiddenGroup = hide;
            Rect area = new Rect(position, new Vector2(width, height));
            foreach (Node node in graph.nodes)
                if (node != null && node != this && area.Contains(node.position)) node.hidden = hide;
        }
    }
}
