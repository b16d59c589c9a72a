/*
 * Spawns a copy of the prefab at the world position and rotation read from the two input ports,
 * and exposes the new object through the gameObject output. Each Transform under the spawned
 * object that carries a TelraFen_SceneGraph gets a new graph. That graph is a copy with
 * FixReferences applied for the prefab and the instance; it is flagged as instantiated and then
 * initialized. The old graph's nodes are detached from it unless a scene graph in the prefab still
 * uses that graph. The editor class draws the node's four fields below the base body.
 */
using System;
using Caffeine.Flow.Graphs;
using Caffeine.Flow.Graphs.SceneGraphs;
using Newtonsoft.Json.Linq;
using UnityEditor;
using UnityEngine;
using XNode;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
    [Node.CreateNodeMenu("Flow/Actions/GameObject/Instantiate")]
    public class TelraFen_InstantiateNode : TelraFen_UpdatableNode
    {
        public GameObject prefab;

        [Input(typeConstraint = TypeConstraint.Strict, backingValue = ShowBackingValue.Never,
            connectionType = ConnectionType.Override)]
        public Vector3 worldPosition;

        [Input(typeConstraint = TypeConstraint.Strict, backingValue = ShowBackingValue.Never,
            connectionType = ConnectionType.Override)]
        public Vector3 eulerAngles;

        [Output] public GameObject gameObject;

        private Func<GameObject> output;

        /// <summary>
        /// Ignores fieldName because there is one output, so every request gets the same cached
        /// Func, which reads the gameObject field.
        /// </summary>
        public override Delegate GetDelegate(string fieldName)
        {
            output ??= Output;
            return output;
        }

        public GameObject Output()
        {
            return gameObject;
        }

        public override void Main()
        {
            // With no prefab nothing is spawned, and the output keeps whatever object an earlier
            // run produced.
            if (prefab != null)
            {
                // Quaternion.Euler reads the vector as degrees about each axis.
                gameObject = Instantiate(prefab, GetInputValue<Vector3>("worldPosition"),
                    Quaternion.Euler(GetInputValue<Vector3>("eulerAngles")));
                // The true argument includes inactive objects, and the array holds the root's own
                // Transform as well as those of all its descendants.
                Transform[] sceneGraphs = gameObject.GetComponentsInChildren<Transform>(true);
                foreach (Transform sceneGraph in sceneGraphs)
                {
                    // Only the first TelraFen_SceneGraph on each object is handled.
                    TelraFen_SceneGraph graph = sceneGraph.GetComponent<TelraFen_SceneGraph>();
                    if (graph != null)
                    {
                        NodeGraph originalGraph = graph.graph;
                        // The copy is fixed up before it is assigned, so originalGraph still
                        // refers to the pre-swap graph for the sharing check below.
                        var newGraph = (TelraFen_Graph)graph.graph.Copy();
                        newGraph.FixReferences(prefab, gameObject);
                        graph.graph = newGraph;
                        graph.graphInstantiated = true;
                        // When the old graph is not shared with the prefab, clearing each old
                        // node's graph link leaves the original nodes pointing at no graph after
                        // the swap; null entries are skipped.
                        bool sharedWithPrefab = Array.Exists(
                            prefab.GetComponentsInChildren<TelraFen_SceneGraph>(true),
                            prefabGraph => prefabGraph.graph == originalGraph);
                        if (!sharedWithPrefab)
                            foreach (Node node in originalGraph.nodes)
                                if (node)
                                    node.graph = null;

                        graph.InitializeGraph();
                    }
                }
            }
        }
    }

    [CustomNodeEditor(typeof(TelraFen_InstantiateNode))]
    public class TelraFen_InstantiateNodeEditor : TelraFen_UpdatableNodeEditor
    {
        public override void OnBodyGUI()
        {
            base.OnBodyGUI();

            serializedObject.Update();
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("prefab"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("worldPosition"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("eulerAngles"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("gameObject"), true);
            serializedObject.ApplyModifiedProperties();
        }
    }
}
