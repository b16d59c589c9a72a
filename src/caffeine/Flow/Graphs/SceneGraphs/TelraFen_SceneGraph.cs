/*
 * A Unity component that hosts a node graph on a scene object and, in play mode, fires the graph's
 * event nodes from Unity lifecycle callbacks. On Awake it either initializes the graph directly
 * or, for a graph flagged as part of a prefab, first replaces it with a copy and relinks that copy
 * between the prefab asset and this instance. InitializeGraph sorts graph.nodes into typed lists,
 * runs each group's setup in a fixed order and finishes by firing the awake nodes. The other
 * callbacks then fire their matching lists. OnDestroy fires the destroy nodes and then deletes the
 * graph and its nodes, unless the graph is still an uncopied prefab graph.
 */
using Caffeine.Editor;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEditor;
using UnityEditor.SceneManagement;
using UnityEngine;
using UnityEngine.SceneManagement;
using XNode;
using Caffeine.Flow.Nodes.Events;
using Caffeine.Flow.Nodes.Networking.Events;
using Caffeine.Flow.Nodes.Networking;
using Caffeine.Flow.Nodes.Variables;
using Caffeine.Flow.Nodes.Actions;

namespace Caffeine.Flow.Graphs.SceneGraphs
{
    [ExecuteAlways]
    [DisallowMultipleComponent]
    public class TelraFen_SceneGraph : SceneGraph<TelraFen_Graph>
    {
        /// <summary>
        /// Set once a prefab graph has been copied for this component; OnDestroy reads it to tell
        /// this component's own copy from a shared prefab graph it must leave alone.
        /// </summary>
        public bool graphInstantiated = false;
        public bool warning = false;
        [TextArea]
        public string description;
        /// <summary>
        /// These lists are rebuilt by InitializeGraph from graph.nodes, and the lifecycle methods
        /// below iterate them.
        /// </summary>
        public List<TelraFen_AwakeNode> awakeNodes;
        public List<TelraFen_OnEnableNode> onEnableNodes;
        public List<TelraFen_OnDisableNode> onDisableNodes;
        public List<TelraFen_OnDestroyNode> onDestroyNodes;
        public List<TelraFen_StartNode> startNodes;
        public List<TelraFen_UpdateNode> updateNodes;
        public List<TelraFen_LateUpdateNode> lateUpdateNodes;
        public List<TelraFen_FixedUpdateNode> fixedUpdateNodes;
        public List<TelraFen_EventNode> eventNodes;
        public List<TelraFen_NetEventNode> netEventNodes;
        public List<TelraFen_NetVariable> netVariables;
        public List<TelraFen_NetUpdatableNode> netUpdatableNodes;
        public List<TelraFen_GraphVariableNode> graphVariableNodes;
        public List<TelraFen_GraphNetVariableNode> netGraphVariableNodes;
        public List<TelraFen_GraphGameObjectVariableNode> graphGameObjectVariableNodes;
        public List<TelraFen_SelfGO> selfNodes;
        public List<TelraFen_UpdatableNode> updatableNodes;
        public List<TelraFen_GraphGameObjectVariable> graphGameObjectVariables;
        public List<TelraFen_GraphVariable> graphVariables;

        /// <summary>
        /// Both this and rootPrefabInstace must be non-null before FixPrefabInstanceandInitialize
        /// will copy and relink the graph.
        /// </summary>
        public GameObject prefabReference;
        //reference of instanced prefab, for adjusting graph and references to prefab instance
        public GameObject rootPrefabInstace;

        /// <summary>
        /// OnValidate fills this with a fresh GUID string whenever it is null or empty, so a
        /// validated component always ends up with a non-empty ID.
        /// </summary>
        public string ID;

        public void NewID()
        {
            ID = Guid.NewGuid().ToString();
        }

        void OnValidate()
        {
            if (string.IsNullOrEmpty(ID))
            {
                NewID();
            }
        }

        void Awake()
        {
            // Graph setup happens only in play mode and never while a prefab is open for editing.
            if(PrefabStageUtility.GetCurrentPrefabStage() != null) return;
            if (!Application.isPlaying) return;
            // Example: isPartOfPrefab true and graphInstantiated false take the copy path; a plain
            // scene graph, or one already copied, goes straight to InitializeGraph. On the copy
            // path with a missing reference, nothing is initialized.
            if (graph != null && graph.isPartOfPrefab && !graphInstantiated)
            {
                // The guard makes a prefab graph copy and re-link only once per component. The
                // flag is set only when both references are present and the copy was made.
                FixPrefabInstanceandInitialize();
                if (prefabReference != null && rootPrefabInstace != null) graphInstantiated = true;
            }
            else
            {
                InitializeGraph();
            }

        }

        public void InitializeGraph()
        {
            // A graph stored in the asset database is shared data, so it is not wired to this
            // object; only an in-memory graph, such as the copy from
            // FixPrefabInstanceandInitialize, gets past this check.
            if(graph != null && AssetDatabase.Contains(graph))
            {
                return;
            }

            if (graph == null) return;

            // OfType matches subclasses too, so a node whose class derives from more than one
            // listed type lands in every matching list.
            awakeNodes = graph.nodes.OfType<TelraFen_AwakeNode>().ToList();
            startNodes = graph.nodes.OfType<TelraFen_StartNode>().ToList();
            updateNodes = graph.nodes.OfType<TelraFen_UpdateNode>().ToList();
            lateUpdateNodes = graph.nodes.OfType<TelraFen_LateUpdateNode>().ToList();
            fixedUpdateNodes = graph.nodes.OfType<TelraFen_FixedUpdateNode>().ToList();
            eventNodes = graph.nodes.OfType<TelraFen_EventNode>().ToList();
            onDestroyNodes = graph.nodes.OfType<TelraFen_OnDestroyNode>().ToList();
            onEnableNodes = graph.nodes.OfType<TelraFen_OnEnableNode>().ToList();
            onDisableNodes = graph.nodes.OfType<TelraFen_OnDisableNode>().ToList();
            onDestroyNodes = graph.nodes.OfType<TelraFen_OnDestroyNode>().ToList();
            updatableNodes = graph.nodes.OfType<TelraFen_UpdatableNode>().ToList();
            netEventNodes = graph.nodes.OfType<TelraFen_NetEventNode>().ToList();
            netVariables = graph.nodes.OfType<TelraFen_NetVariable>().ToList();
            netUpdatableNodes = graph.nodes.OfType<TelraFen_NetUpdatableNode>().ToList();
            graphVariableNodes = graph.nodes.OfType<TelraFen_GraphVariableNode>().ToList();
            netGraphVariableNodes = graph.nodes.OfType<TelraFen_GraphNetVariableNode>().ToList();
            graphGameObjectVariableNodes = graph.nodes.OfType<TelraFen_GraphGameObjectVariableNode>().ToList();
            
            selfNodes = graph.nodes.OfType<TelraFen_SelfGO>().ToList();

            // Self nodes receive this component's GameObject before any event, variable or awake
            // node setup runs.
            foreach (var selfNode in selfNodes)
            {
                selfNode.gameObject = gameObject;
            }

            // Each node's setup sits in its own try/catch. A node that throws is logged with
            // Debug.Log, and the loop carries on with the remaining nodes.
            foreach (var eventNode in eventNodes)
            {
                try
                {
                    eventNode.InitializeEventConnectedNodes();

                }
                catch (Exception e)
                {
                    Debug.Log(e);
                }
            }

            foreach (var updatableNode in updatableNodes)
            {
                try
                {
                    updatableNode.InitializeConnectedNodes();
                }
                catch (Exception e)
                {
                    Debug.Log(e);
                }

            }

            foreach (var netEventNode in netEventNodes)
            {
                try
                {
                    netEventNode.InitNetNode();

                }
                catch (Exception e)
                {
                    Debug.Log(e);
                }
            }

            foreach (var netUpdatableNode in netUpdatableNodes)
            {
                try
                {
                    netUpdatableNode.InitNetNode();
                }
                catch (Exception e)
                {
                    Debug.Log(e);
                }
            }

            foreach (var netVariable in netVariables)
            {
                try
                {
                    netVariable.InitializeConnectedNodes();
                }
                catch (Exception e)
                {
                    Debug.Log(e);
                }
            }

            // Graph variable nodes, plain and networked, receive this component as their argument.
            foreach (var graphVariableNode in graphVariableNodes)
            {
                try
                {
                    graphVariableNode.InitializeGraphVariableNode(this);
                }
                catch (Exception e)
                {
                    Debug.Log(e);
                }

            }

            foreach (var graphVariableNode in netGraphVariableNodes)
            {
                try
                {
                    graphVariableNode.InitializeGraphVariableNode(this);
                }
                catch (Exception e)
                {
                    Debug.Log(e);
                }

            }

            foreach (var graphVariableNode in graphGameObjectVariableNodes)
            {
                try
                {
                    graphVariableNode.InitializeGraphGameObjectVariableNode(this);
                }
                catch (Exception e)
                {
                    Debug.Log(e);
                }

            }

            // Awake nodes fire last, after all wiring and variable setup. Because InitializeGraph
            // runs from Awake, these nodes fire during Awake.
            foreach (var awakeNode in awakeNodes)
            {
                try
                {
                    awakeNode.InitEvent();

                }
                catch (Exception e)
                {
                    Debug.Log(e);
                }
            }
        }

        public void Start()
        {
            if (!Application.isPlaying) return;
            // Unlike the setup loops, these firing loops have no try/catch, so a throwing node
            // stops the rest of its list for that call.
            foreach (var startNode in startNodes)
            {
                startNode.InitEvent();
            }
        }

        public void Update()
        {
            if (!Application.isPlaying) return;
            foreach (var updateNode in updateNodes)
            {
                updateNode.InitEvent();
            }
        }

        void LateUpdate()
        {
            if (!Application.isPlaying) return;
            foreach (var updateNode in lateUpdateNodes)
            {
                updateNode.InitEvent();
            }
        }

        void FixedUpdate()
        {
            if (!Application.isPlaying) return;
            foreach (var updateNode in fixedUpdateNodes)
            {
                updateNode.InitEvent();
            }
        }

        void OnEnable()
        {
            // Unity calls OnEnable right after Awake on the same component, so onEnableNodes is
            // already rebuilt by InitializeGraph on the direct path.
            if (!Application.isPlaying) return;
            foreach (var enableNodes in onEnableNodes)
            {
                enableNodes.InitEvent();
            }
        }
        void OnDisable()
        {
            if (!Application.isPlaying) return;
            foreach (var disableNode in onDisableNodes)
            {
                disableNode.InitEvent();
            }
        }

        public void FixPrefabInstanceandInitialize()
        {
            // With either reference missing, the method returns before copying or initializing,
            // and the graph stays unset up for this Awake.
            if (prefabReference == null || rootPrefabInstace == null) return;
            // The graph field now points at the copy, so relinking, initialization and later
            // destruction touch only this component's graph, not the prefab's shared one.
            graph = (TelraFen_Graph)graph.Copy();

            graphInstantiated = true;
            graph.FixReferences(prefabReference, rootPrefabInstace);
            // The graph field now holds the copy, so InitializeGraph's asset-database check lets
            // it proceed.
            InitializeGraph();
        }

        /// <summary>
        /// Editor-side step: flags the graph as a prefab graph so that Awake takes the copy path.
        /// It then resolves the nearest prefab instance root and the asset it came from, and passes
        /// both to HierarchyWatcher.
        /// </summary>
        public void SetPrefabInstanceReferences()
        {
            if (PrefabUtility.IsPartOfAnyPrefab(this))
            {
                if (graph != null)
                    graph.isPartOfPrefab = true;

                var nearestPrefabRoot = PrefabUtility.GetNearestPrefabInstanceRoot(gameObject);
                var sourcePath = PrefabUtility.GetPrefabAssetPathOfNearestInstanceRoot(nearestPrefabRoot);
                var source = AssetDatabase.LoadAssetAtPath<GameObject>(sourcePath);
                HierarchyWatcher.SetInstancePrefabSettings(nearestPrefabRoot, source);
            }
        }
        void OnDestroy()
        {
            // Destroy nodes fire in every mode, including edit mode, because this loop has no
            // isPlaying check.
            foreach (var destroyNode in onDestroyNodes)
            {
                destroyNode.InitEvent();
            }

            // Edit-mode cleanup applies only in a loaded, non-preview scene outside prefab
            // editing, and only when the graph is not part of a prefab asset. It uses
            // DestroyImmediate because Unity does not allow Destroy outside play mode.
            if (!Application.isPlaying && !EditorSceneManager.IsPreviewScene(gameObject.scene) && gameObject.scene.isLoaded && PrefabStageUtility.GetCurrentPrefabStage() == null &&graph != null && !PrefabUtility.IsPartOfPrefabAsset(graph))
            {
                if (graph != null && graph.nodes != null)
                {
                    // An uncopied prefab-flagged graph that lives in the asset database is shared,
                    // so returning here keeps its nodes from being deleted.
                    if (graph.isPartOfPrefab && !graphInstantiated && AssetDatabase.Contains(graph))
                        return;
                    // Nodes are destroyed before the graph that lists them.
                    for (int i = 0; i < graph.nodes.Count; i++)
                    {
                        DestroyImmediate(graph.nodes[i]);
                    }
                    DestroyImmediate(graph);
                }
            }
            if (Application.isPlaying)
            {
                if (graph != null && graph.nodes != null)
                {
                    // In play mode, only an uncopied prefab-flagged graph is spared. Copies and
                    // plain scene graphs are removed with Destroy, which Unity defers to the end
                    // of the frame.
                    if (graph.isPartOfPrefab && !graphInstantiated)
                        return;
                    Debug.Log("destroying: " + gameObject.name);
                    for (int i = 0; i < graph.nodes.Count; i++)
                    {
                        Destroy(graph.nodes[i]);
                    }
                    Destroy(graph);
                }
            }
        }

    }
}
