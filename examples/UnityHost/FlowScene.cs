// Builds Flow graphs and scene objects in code the way the node editor and the inspector would, and runs play mode.
using Caffeine.Flow.Graphs;
using Caffeine.Flow.Graphs.SceneGraphs;
using UnityEditor;
using UnityEngine;
using XNode;

namespace UnityHost
{
    public static class FlowScene
    {
        public static TelraFen_Graph NewGraph(string name = "Flow Graph")
        {
            var graph = ScriptableObject.CreateInstance<TelraFen_Graph>();
            graph.name = name;
            return graph;
        }

        // A node added to the graph as the node editor adds it: created with the graph as its owner.
        public static T Add<T>(TelraFen_Graph graph, Action<T> setup = null) where T : Node
        {
            Node.graphHotfix = graph;
            var node = ScriptableObject.CreateInstance<T>();
            node.graph = graph;
            node.name = typeof(T).Name;
            graph.nodes.Add(node);
            setup?.Invoke(node);
            return node;
        }

        public static void Connect(Node from, string output, Node to, string input)
            => from.GetOutputPort(output).Connect(to.GetInputPort(input));

        // An execution edge: from's "exit" (or an event node's "entry" output) to the next node's "entry".
        public static void Then(Node from, Node to) => Connect(from, from.GetOutputPort("exit") != null ? "exit" : "entry", to, "entry");

        public static TelraFen_SceneGraph Attach(GameObject go, TelraFen_Graph graph)
        {
            var sceneGraph = go.AddComponent<TelraFen_SceneGraph>();
            sceneGraph.graph = graph;
            return sceneGraph;
        }

        public static void Play(int frames)
        {
            EditorApplication.EnterPlaymode();
            for (int i = 0; i < frames; i++) EditorApplication.Step();
        }

        // Leaves play mode and clears the scene, so the next scene starts empty.
        public static void Stop()
        {
            EditorApplication.ExitPlaymode();
            foreach (var go in UnityEngine.Object.FindObjectsOfType<GameObject>(true)) UnityEngine.Object.DestroyImmediate(go);
        }
    }
}
