// Stand-in for the xNode fork's SceneGraph (namespace XNode): a MonoBehaviour that keeps a graph on a scene object.
using UnityEngine;

namespace XNode
{
    public class SceneGraph : MonoBehaviour
    {
        public NodeGraph graph;
    }

    public class SceneGraph<T> : SceneGraph where T : NodeGraph
    {
        public new T graph
        {
            get => base.graph as T;
            set => base.graph = value;
        }
    }
}
