// Stand-in for the xNode fork's NodeEditorWindow (namespace XNodeEditor): the window showing one graph. Its OnGUI runs
// the graph editor and each visible node's editor; the grid is not panned or zoomed, so grid and window coordinates
// are the same.
using System;
using System.Collections.Generic;
using UnityEditor;
using UnityEngine;
using XNode;

namespace XNodeEditor
{
    public class NodeEditorWindow : EditorWindow
    {
        public enum NodeActivity { Idle }

        public static NodeEditorWindow current;
        public static NodeActivity currentActivity = NodeActivity.Idle;

        public NodeGraph graph;
        public NodeGraphEditor graphEditor;
        /// <summary>Run once after the nodes are drawn, then cleared.</summary>
        public Action onLateGUI;
        public Dictionary<Node, Vector2> nodeSizes = new Dictionary<Node, Vector2>();

        public bool IsHoveringNode
        {
            get
            {
                Vector2 mouse = WindowToGridPosition(Event.current.mousePosition);
                foreach (KeyValuePair<Node, Vector2> size in nodeSizes)
                    if (size.Key != null && new Rect(size.Key.position, size.Value).Contains(mouse)) return true;
                return false;
            }
        }

        public static NodeEditorWindow Open(NodeGraph graph)
        {
            if (graph == null) return null;
            NodeEditorWindow window = GetWindow<NodeEditorWindow>();
            current = window;
            window.graph = graph;
            window.graphEditor = NodeGraphEditor.GetEditor(graph, window);
            window.graphEditor.OnOpen();
            return window;
        }

        public Vector2 WindowToGridPosition(Vector2 windowPosition) => windowPosition;

        public Rect GridToWindowRect(Rect gridRect) => gridRect;

        private void OnGUI()
        {
            current = this;
            if (graph == null) return;
            if (graphEditor == null || graphEditor.target != graph) graphEditor = NodeGraphEditor.GetEditor(graph, this);
            graphEditor.OnGUI();
            foreach (Node node in graph.nodes.ToArray())
            {
                if (node == null || node.hidden) continue;
                NodeEditor editor = NodeEditor.GetEditor(node, this);
                GUILayout.BeginVertical(editor.GetBodyStyle(), GUILayout.Width(editor.GetWidth()));
                editor.OnHeaderGUI();
                editor.OnBodyGUI();
                GUILayout.EndVertical();
                nodeSizes[node] = GUILayoutUtility.GetLastRect().size;
            }
            Action late = onLateGUI;
            onLateGUI = null;
            late?.Invoke();
        }
    }
}
