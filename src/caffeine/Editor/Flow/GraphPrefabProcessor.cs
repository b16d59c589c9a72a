/*
 * Keeps the node graphs held by TelraFen_SceneGraph components in step with prefab assets inside
 * the Unity editor. Creating a prefab arms ObjectInstanceWrittenUpdate, which copies each scene
 * graph and its nodes into the prefab file as sub-assets. Opening prefab mode swaps the stored
 * graphs for working copies, and closing it writes copies of the edited graphs back over the
 * prefab's sub-assets. Unpacking gives the instance its own graph copies again.
 * pathOfPrefabToReplace carries a prefab dropped in the Project window from ProjectHandler to
 * OnWillSaveAssets, which removes that path from the save.
 */
using System;
using System.Linq;
using Caffeine.Flow.Graphs;
using Caffeine.Flow.Graphs.SceneGraphs;
using Caffeine.Flow.Nodes.Events;
using UnityEditor;
using UnityEditor.SceneManagement;
using UnityEngine;
using WebSocketSharp;
using XNode;
using XNodeEditor;
using Object = UnityEngine.Object;

namespace Caffeine.Editor.Flow
{
    /// <summary>
    /// InitializeOnLoad runs the static constructor when the editor loads and after each script
    /// reload, so the event hooks below are set up again each time.
    /// </summary>
    [InitializeOnLoad]
    public class GraphPrefabProcessor : AssetModificationProcessor
    {
        /// <summary>
        /// Set by ProjectHandler when a drop is performed, and read and cleared by
        /// OnWillSaveAssets; it is null when the last drop was not onto a prefab.
        /// </summary>
        private static string pathOfPrefabToReplace;

        /// <summary>
        /// Unity finds OnWillCreateAsset and OnWillSaveAssets on an AssetModificationProcessor by
        /// name, so only the other callbacks need explicit subscriptions here.
        /// </summary>
        static GraphPrefabProcessor()
        {
            PrefabStage.prefabStageOpened += OnOpenPrefabStage;
            PrefabStage.prefabStageClosing += PrefabStageToPrefabSource;
            PrefabUtility.prefabInstanceUnpacked += PrefabUnpacked;
            // Runs on every load, so each graph asset in the project is flagged isPartOfPrefab
            // before any prefab event fires.
            FixPrefabsOnDisk();
            DragAndDrop.AddDropHandler(ProjectHandler);
        }
        
        /// <summary>
        /// Hooks the instance-updated callback when a prefab is about to be created;
        /// ObjectInstanceWrittenUpdate unhooks it again on its first call.
        /// </summary>
        private static void OnWillCreateAsset(string assetName) {
            // The .meta check matters because a meta path such as "Door.prefab.meta" also contains
            // ".prefab".
            if (!assetName.Contains(".prefab") || assetName.Contains(".meta")) return;
            Debug.Log("Creating: " + assetName);
            // Removing before adding keeps at most one subscription, so creating two prefabs in a
            // row does not call the handler twice.
            PrefabUtility.prefabInstanceUpdated -= ObjectInstanceWrittenUpdate;
            PrefabUtility.prefabInstanceUpdated += ObjectInstanceWrittenUpdate;
        }
        
        /// <summary>
        /// Only records the path of a prefab dropped onto in the Project window; always returns
        /// None, so it never accepts the drop itself.
        /// </summary>
        private static DragAndDropVisualMode ProjectHandler(int id, string path, bool perform) {
            // Hover calls come with perform false and leave the recorded path untouched; only a
            // completed drop changes it.
            if (!perform) return DragAndDropVisualMode.None;
            if (path.EndsWith(".prefab")) {
                pathOfPrefabToReplace = path;
            }
            else {
                // A drop onto anything other than a prefab clears the path, so a later save is not
                // blocked by an older drop.
                pathOfPrefabToReplace = null;
            }
            return DragAndDropVisualMode.None;
        }
        
        /// <summary>
        /// Removes the prefab last dropped onto from the list of assets Unity is about to save, and
        /// shows a dialog for it. While prefab mode is open the list is returned unchanged. For
        /// example, with paths ["A.prefab", "B.mat"] and "A.prefab" recorded, the result is
        /// ["B.mat"].
        /// </summary>
        private static string[] OnWillSaveAssets(string[] paths)
        {
            var stage = PrefabStageUtility.GetCurrentPrefabStage();
            if (stage != null) return paths;
            var indexToReplace = -1;
            foreach (var path in paths)
            {
                if (path.EndsWith(".prefab") && path == pathOfPrefabToReplace)
                {
                    EditorUtility.DisplayDialog("Replace Prefab", "Replacing Prefabs is not currently supported, please create a new prefab.", "Ok");
                    // IndexOf gives the first position of that path, and only the last index found
                    // in the loop is kept.
                    indexToReplace = Array.IndexOf(paths, path);
                }
            }
            
            if (indexToReplace != -1)
            {
                // The new array is one shorter, so exactly one entry is left out of the save.
                string[] returnPaths = new string[paths.Length - 1];
                var index = 0;
                for (var i = 0; i < paths.Length; i++)
                {
                    if (i == indexToReplace) continue;
                    returnPaths[index] = paths[i];
                    index++;
                }

                pathOfPrefabToReplace = null;
                return returnPaths;
            }
            
            return paths;
        }
        
        /// <summary>
        /// Unhooking first makes this handler run once per OnWillCreateAsset. For each scene graph
        /// not yet in a prefab, it puts a copy into the prefab file as a sub-asset and points the
        /// component at it. It then deletes course event nodes from the original graph, applies and
        /// reimports the prefab, and links the components to the instance and the prefab asset.
        /// </summary>
        public static void ObjectInstanceWrittenUpdate(GameObject gO)
        {
            PrefabUtility.prefabInstanceUpdated -= ObjectInstanceWrittenUpdate;
            var sceneGraphReferences = gO.GetComponentsInChildren<TelraFen_SceneGraph>(true);
            // With no graph components, the prefab is left as Unity wrote it and no dialog is
            // shown.
            if (sceneGraphReferences.Length == 0) return;

            var originGraphPath = PrefabUtility.GetPrefabAssetPathOfNearestInstanceRoot(gO);
            var prefabSourceReference = AssetDatabase.LoadAssetAtPath<GameObject>(originGraphPath);
            
            if (originGraphPath.IsNullOrEmpty()) return;
            
            if (sceneGraphReferences.Length != 0)
            {
                foreach (var sceneReference in sceneGraphReferences)
                {
                    // Graphs already flagged isPartOfPrefab are skipped, so a graph is never added
                    // to a prefab file twice.
                    if (sceneReference.graph == null || sceneReference.graph.isPartOfPrefab)
                    {
                        continue;
                    }
                    
                    var originGraph = sceneReference.graph;
                    var graphCopy = (TelraFen_Graph) sceneReference.graph.CopyToSave();
                    sceneReference.graph = graphCopy;
                    
                    for (var i = 0; i < originGraph.nodes.Count; i++)
                    {
                        // Course event nodes are destroyed in the scene's original graph; the copy
                        // was taken first, so it still lists them.
                        if (originGraph.nodes[i] is TelraFen_CourseEvent) Object.DestroyImmediate(originGraph.nodes[i]);
                    }
                    
                    graphCopy.isPartOfPrefab = true;
                    
                    // The graph must be added to the prefab file before its nodes, so the nodes
                    // become sub-assets next to it.
                    AssetDatabase.AddObjectToAsset(graphCopy, originGraphPath);

                    // Walking backward lets RemoveAt drop null entries without skipping the entry
                    // that shifts into the freed slot.
                    for (var i = graphCopy.nodes.Count - 1; i >= 0; i--)
                    {
                        if (graphCopy.nodes[i] == null)
                        {
                            graphCopy.nodes.RemoveAt(i);
                            continue;
                        }
                        AssetDatabase.AddObjectToAsset(graphCopy.nodes[i], originGraphPath);
                    }
                }
                
                
                // Apply writes the reassigned graph fields into the prefab, the reimport loads the
                // new sub-assets, and Revert then clears leftover overrides on the instance.
                PrefabUtility.ApplyPrefabInstance(gO, InteractionMode.AutomatedAction);
                AssetDatabase.ImportAsset(originGraphPath);
                PrefabUtility.RevertPrefabInstance(gO, InteractionMode.AutomatedAction);
                PrefabUtility.prefabInstanceUpdated -= ObjectInstanceWrittenUpdate;
            }
            

            EditorUtility.DisplayDialog("Graph Prefab", "Prefabs won't (currently) save course event nodes, and nested prefabs are in an Experimental stage. Nested prefabs don't support Flow graph overrides.", "Ok");
            
            if (sceneGraphReferences.Length != 0)
            {
                foreach (var sceneGraphReference in sceneGraphReferences)
                {
                    // A component is linked only when its root instance or its prefab reference is
                    // still empty; components that already have both keep them.
                    if (sceneGraphReference.rootPrefabInstace != null && sceneGraphReference.prefabReference != null)
                    {
                        continue;
                    }
                    
                    sceneGraphReference.rootPrefabInstace = gO;
                    sceneGraphReference.prefabReference = prefabSourceReference;
                }
            }

            // GetWindow returns the open node editor window, or creates one, and it is then
            // closed.
            var nodeEditor = EditorWindow.GetWindow<NodeEditorWindow>();
            if (nodeEditor != null)
            {
                nodeEditor.Close();
            }
        }
        
        /// <summary>
        /// Instantiates the prefab and calls FixReferences on each graph, passing the source prefab
        /// and the new instance. Setting the name stops Unity's "(Clone)" suffix from appearing.
        /// </summary>
        public static void PrefabInstantiate(GameObject prefab, Vector3 position, Quaternion rotation, Transform parent)
        {
            var newPrefabReference = Object.Instantiate(prefab, position, rotation, parent);
            newPrefabReference.name = prefab.name;
            var sceneGraphReferences = newPrefabReference.GetComponentsInChildren<TelraFen_SceneGraph>(true);
            foreach (var sceneReference in sceneGraphReferences)
            {
                var graph = sceneReference.graph;
                if (graph != null)
                {
                    graph.FixReferences(prefab, newPrefabReference);
                }
            }
        }
        
        /// <summary>
        /// Clearing the node editor's graph stops it from showing a graph that is about to be
        /// replaced. Each graph component in the stage, except those on nested prefab instances,
        /// then gets a CopyIntoGraph copy, so stage edits go to the copy rather than to the graph
        /// stored in the prefab. FixReferences gets the prefab asset and the stage root.
        /// </summary>
        public static void OnOpenPrefabStage(PrefabStage prefabStage) {
            if (NodeEditorWindow.current != null) NodeEditorWindow.current.graph = null;
            var originGraphSourceReference = AssetDatabase.LoadAssetAtPath<GameObject>(prefabStage.assetPath);

            var sceneGraphReferences = prefabStage.prefabContentsRoot.GetComponentsInChildren<TelraFen_SceneGraph>(true);
            foreach (var sceneReference in sceneGraphReferences) {
                if (sceneReference == null || sceneReference.graph == null || PrefabUtility.IsPartOfPrefabInstance(sceneReference.gameObject)) continue;
                var originGraph = sceneReference.graph;
		        sceneReference.graph = (TelraFen_Graph) sceneReference.graph.CopyIntoGraph();
                sceneReference.graph.FixReferences(originGraphSourceReference, prefabStage.prefabContentsRoot);
            }
        }

        /// <summary>
        /// When prefab mode closes, replaces the prefab's stored graphs with copies of the edited
        /// ones. Both component lists are paired by index; when their counts differ (components added
        /// or removed in the stage and not saved into the prefab), the prefab's graphs are left as
        /// they are.
        /// </summary>
        public static void PrefabStageToPrefabSource(PrefabStage prefabStage)
        {
            try
            {
                // Every path out of the try, including the early returns, reaches StopAssetEditing
                // in finally, so the import batch is always closed.
                AssetDatabase.StartAssetEditing();

                var prefabRoot = prefabStage.prefabContentsRoot;
                if (NodeEditorWindow.current != null) NodeEditorWindow.current.graph = null;

                GameObject originGraph = null;
                
                originGraph = AssetDatabase.LoadAssetAtPath<GameObject>(prefabStage.assetPath);

                if (originGraph == null)
                {
                    Debug.LogError("Failed saving prefab");
                    return;
                }

                var sceneGraphReferences = prefabRoot.GetComponentsInChildren<TelraFen_SceneGraph>(true);
                var originGraphReferences = originGraph.GetComponentsInChildren<TelraFen_SceneGraph>(true);
                // The pairing below works by array position, so it needs both hierarchies to
                // return the components in the same order.
                if (sceneGraphReferences.Length != originGraphReferences.Length) return;

                foreach (var originGraphReference in originGraphReferences)
                {
                    // IndexOf finds this component's position, which selects its partner in the
                    // stage list.
                    if (sceneGraphReferences[Array.IndexOf(originGraphReferences, originGraphReference)].graph == null || 
                        PrefabUtility.IsPartOfPrefabInstance(originGraphReference.gameObject))
                    {
                        continue;
                    }
                    
                    if (originGraphReference.graph != null)
                    {
                        // Backward because RemoveNode takes the node out of the list being walked;
                        // nodes are also destroyed as assets (allowDestroyingAssets true).
                        for (var i = originGraphReference.graph.nodes.Count - 1; i >= 0; i--)
                        {
                            if (originGraphReference.graph.nodes[i] == null)
                            {
                                continue;
                            }

                            var node = originGraphReference.graph.nodes[i];
                            originGraphReference.graph.RemoveNode(node);
                            Object.DestroyImmediate(node,true);
                        }
                    }
                    
                    // All Node and NodeGraph sub-assets in the prefab file are destroyed here.
                    // This runs inside the outer loop, so it repeats for each component that
                    // qualifies.
                    var assets = AssetDatabase.LoadAllAssetsAtPath(prefabStage.assetPath);
                    for (var i = assets.Length - 1; i >= 0; i--)
                    {
                        if (assets[i] is Node || assets[i] is NodeGraph)
                        {
                            Object.DestroyImmediate(assets[i], true);
                        }
                    }
                }
                    
                for (var i = 0; i < originGraphReferences.Length; i++)
                {
                    // The same skip rule as the first loop, checked on the stage side, so a graph
                    // is replaced only where its stored nodes were cleared.
                    if (sceneGraphReferences[i].graph == null || PrefabUtility.IsPartOfPrefabInstance(sceneGraphReferences[i].gameObject))
                    {
                        continue;
                    }
                    Object.DestroyImmediate(originGraphReferences[i].graph, true);
                    
                    // The copy is rebased with FixReferences from the stage root to the prefab
                    // asset and then saved into the file with its non-null nodes, as in
                    // ObjectInstanceWrittenUpdate.
                    originGraphReferences[i].graph = (TelraFen_Graph) sceneGraphReferences[i].graph.CopyToSave();
                    originGraphReferences[i].graph.FixReferences(prefabRoot, originGraph);
                    AssetDatabase.AddObjectToAsset(originGraphReferences[i].graph, prefabStage.assetPath);
                    for (var j = originGraphReferences[i].graph.nodes.Count - 1; j >= 0; j--)
                    {
                        if (originGraphReferences[i].graph.nodes[j] == null)
                        {
                            originGraphReferences[i].graph.nodes.RemoveAt(j);
                            continue;
                        }
                        AssetDatabase.AddObjectToAsset(originGraphReferences[i].graph.nodes[j], prefabStage.assetPath);
                    }
                }
                
                // Save and reimport run inside the editing batch, and the import work happens once
                // StopAssetEditing is reached.
                AssetDatabase.SaveAssets();
                AssetDatabase.ImportAsset(prefabStage.assetPath);
            }
            finally
            {
                AssetDatabase.StopAssetEditing();
            }
        }
        
        /// <summary>
        /// Gives each unpacked graph component a CopyIntoGraph copy of its graph, clears its prefab
        /// links and the isPartOfPrefab flag, and rebases the copy from the prefab asset to the
        /// unpacked object.
        /// </summary>
        public static void PrefabUnpacked(GameObject gO, PrefabUnpackMode mode)
        {
            Debug.Log("Unpacking!");
            string originGraphSourceReference = string.Empty;
            
            var sceneGraphReferences = gO.GetComponentsInChildren<TelraFen_SceneGraph>(true);
            foreach (var sceneReference in sceneGraphReferences)
            {
                if (sceneReference != null && sceneReference.graph != null)
                {
                    // Components still inside a prefab whose graph is a stored asset are left
                    // alone, for example a nested prefab that is still packed.
                    if (PrefabUtility.IsPartOfAnyPrefab(sceneReference.gameObject) && AssetDatabase.Contains(sceneReference.graph))
                    {
                        continue;
                    }
                    var originGraph = sceneReference.graph;
                    sceneReference.graph = (TelraFen_Graph)sceneReference.graph.CopyIntoGraph();
                    sceneReference.graph.isPartOfPrefab = false;
                    sceneReference.prefabReference = null;
                    sceneReference.rootPrefabInstace = null;
                    // A graph stored as a sub-asset reports the prefab file's path; a graph that
                    // is not an asset gives an empty string, and then no rebasing is done.
                    originGraphSourceReference = AssetDatabase.GetAssetPath(originGraph);
                    if (!string.IsNullOrEmpty(originGraphSourceReference))
                    {
                        var originalPrefab = AssetDatabase.LoadAssetAtPath<GameObject>(originGraphSourceReference);
                        sceneReference.graph.FixReferences(originalPrefab, gO);
                    }
                }
            }
        }
        
        // Marks all graph assets in the project as being part of a prefab.
        private static void FixPrefabsOnDisk()
        {
            // String concatenation puts the graph type's full name after "t:" to build the search
            // filter.
            string[] assets = AssetDatabase.FindAssets("t:"+typeof(TelraFen_Graph));
            for (int i = 0; i < assets.Length; i++) {
                string path = AssetDatabase.GUIDToAssetPath(assets[i]);
                // The as cast yields null for graphs of other NodeGraph types, and these are
                // skipped.
                TelraFen_Graph graph = AssetDatabase.LoadAssetAtPath(path, typeof(NodeGraph)) as TelraFen_Graph;
                if (graph != null) graph.isPartOfPrefab = true;
            }
        }
    }
}
