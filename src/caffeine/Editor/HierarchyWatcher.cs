#if UNITY_EDITOR

using System;
using System.Collections.Generic;
using System.Linq;
using Caffeine.Flow.Graphs.SceneGraphs;
using Caffeine.Runtime.Course;
using Caffeine.Runtime.Paint;
using Caffeine.Runtime.Tools;
using UnityEditor;
using UnityEditor.SceneManagement;
using UnityEngine;

namespace Caffeine.Editor
{
    [InitializeOnLoad]
    public static class HierarchyWatcher
    {
        static HierarchyWatcher()
        {
            EditorApplication.hierarchyChanged += OnHierarchyChanged;
            ObjectChangeEvents.changesPublished += ChangesPublished;
            // DuplicateOverride detection
            EditorApplication.hierarchyWindowItemOnGUI += OnHierarchyGUI;
            SceneView.duringSceneGui += CheckScene;
        }
        private static void OnHierarchyChanged()
        {
            // Bail out if this is a headless build.
            if (Application.isBatchMode)
            {
                return;
            }

            var modelManager = UnityEngine.Object.FindObjectOfType<ModelManager>();
            if (modelManager == null)
            {
                return;
            }

            // Ensure all the transforms in the hierarchy are attached to CachedState components.
            var modelTransforms = modelManager.gameObject.GetComponentsInChildren<Transform>(true);
            var notCachedTransforms = modelTransforms?.Where(t => !t.gameObject.GetComponent<CachedState>());
            if (notCachedTransforms != null)
            {
                foreach (var noChacheTransform in notCachedTransforms)
                {
                    noChacheTransform.gameObject.AddComponent<CachedState>();
                }
            }
        }

        private static void ChangesPublished(ref ObjectChangeEventStream stream)
        {
            for (var i = 0; i < stream.length; ++i)
            {
                switch (stream.GetEventType(i))
                {
                    case ObjectChangeKind.CreateGameObjectHierarchy:
                        stream.GetCreateGameObjectHierarchyEvent(i, out var createGameObjectHierarchyEvent);
                        var gameObject = EditorUtility.InstanceIDToObject(createGameObjectHierarchyEvent.instanceId) as GameObject;

                        if (gameObject != null)
                        {
                            WarnOnUndefinedLayers(gameObject);
                        }

                        RegeneratePaintIDs();
                        RegenerateSceneGraphIDs();

                        string prefabAssetPath = null;
                        if (PrefabUtility.IsAddedGameObjectOverride(gameObject))
                        {
                            PrefabInstanceUpdated(FindParentInstanceRoot((gameObject)));
                        }

                        if (PrefabUtility.IsPartOfAnyPrefab(gameObject))
                        {
                            prefabAssetPath = PrefabUtility.GetPrefabAssetPathOfNearestInstanceRoot(gameObject);
                            GameObject parentPrefab = AssetDatabase.LoadAssetAtPath<GameObject>(prefabAssetPath);
                            SetInstancePrefabSettings(gameObject, parentPrefab);
                        }

                        TelraFen_SceneGraph[] foundSceneGraphs = gameObject.GetComponentsInChildren<TelraFen_SceneGraph>(true);
                        foreach (var foundSceneGraph in foundSceneGraphs)
                        {
                            if (foundSceneGraph != null && foundSceneGraph.graph != null)
                            {
                                if (PrefabUtility.IsPartOfAnyPrefab(foundSceneGraph.gameObject) &&
                                    AssetDatabase.Contains(foundSceneGraph.graph))
                                {
                                    prefabAssetPath = PrefabUtility.GetPrefabAssetPathOfNearestInstanceRoot(foundSceneGraph.gameObject);
                                    GameObject parentPrefab = AssetDatabase.LoadAssetAtPath<GameObject>(prefabAssetPath);
                                    var nearestPrefabRoot =
                                        PrefabUtility.GetNearestPrefabInstanceRoot(foundSceneGraph.gameObject);
                                    SetInstancePrefabSettings(nearestPrefabRoot, parentPrefab);
                                }
                                else
                                {
                                    var source = foundSceneGraph.graph;
                                    foundSceneGraph.graph = (Caffeine.Flow.Graphs.TelraFen_Graph)foundSceneGraph.graph.CopyIntoGraph();
                                    // Fix Component in Graph
                                    if (sourceObjects != null && sourceObjects.Length == 1)
                                    {
                                        foundSceneGraph.graph.FixReferences(sourceObjects[0], gameObject);
                                    }
                                }
                            }
                        }

                        
                        if (foundSceneGraphs.Length > 0 &&
                            string.IsNullOrEmpty(prefabAssetPath) &&
                            sourceObjects != null && sourceObjects.Length > 1)
                        {
                            EditorUtility.DisplayDialog("Copy Graphs",
                                "Copies of multiple selected GameObjects or copies from the right click menu for objects with Flow graphs not currently supported. Use Ctrl+C/Ctrl+V or Ctrl+D in the meantime.",
                                "Ok");
                            GameObject.DestroyImmediate(gameObject);
                        }
                        else
                        {
                            sourceObjects = Array.Empty<GameObject>();
                        }
                        break;

                    case ObjectChangeKind.DestroyGameObjectHierarchy:
                        stream.GetDestroyGameObjectHierarchyEvent(i, out var destroyGameObjectHierarchyEvent);

                        var parentObject = EditorUtility.InstanceIDToObject(destroyGameObjectHierarchyEvent.parentInstanceId) as GameObject;
                        var outermostObject = PrefabUtility.GetOutermostPrefabInstanceRoot(parentObject);
                        if (outermostObject)
                        {
                            PrefabInstanceUpdated(outermostObject.gameObject);
                        }

                        break;
                }
            }
        }

        public static GameObject FindParentInstanceRoot(GameObject child)
        {
            if (child.transform.parent == null) return null;
            if (PrefabUtility.IsAnyPrefabInstanceRoot(child.transform.parent.gameObject))
            {
                return child.transform.parent.gameObject;
            }

            return FindParentInstanceRoot(child.transform.parent.gameObject);
        }

        public static void PrefabInstanceUpdated(GameObject instance)
        {
            TelraFen_SceneGraph[] foundSceneGraphs = instance.GetComponentsInChildren<TelraFen_SceneGraph>(true);
            if (foundSceneGraphs.Length == 0) return;
            List<AddedGameObject> added = PrefabUtility.GetAddedGameObjects(instance);
            List<RemovedGameObject> removed = PrefabUtility.GetRemovedGameObjects(instance);
            if (added.Count > 0 || removed.Count > 0)
            {
                EditorUtility.DisplayDialog("Instance Hierarchy Overrides not Supported", 
                    "Removing or Adding Gameobjects to your instance hierarchy will break graph references, please consider disabling gameobjects instead of removing or creating a new prefab for your specific use-case." ,
                    "Ok");
            }
        }

        public static void SetInstancePrefabSettings(GameObject prefabInstance, GameObject prefabRoot)
        {
            TelraFen_SceneGraph[] foundSceneGraphs =
                prefabInstance.GetComponentsInChildren<TelraFen_SceneGraph>(true);
            foreach (var foundSceneGraph in foundSceneGraphs)
            {
                if (foundSceneGraph.graph == null ||
                    (foundSceneGraph.prefabReference != null && foundSceneGraph.rootPrefabInstace != null &&
                     foundSceneGraph.gameObject != prefabInstance))
                {
                    continue;
                }

                foundSceneGraph.graph.isPartOfPrefab = true;
                //Do hard reset so PrefabUtility Save on disable Graph Logic does not trigger.
                foundSceneGraph.prefabReference = null;
                PrefabUtility.RecordPrefabInstancePropertyModifications(foundSceneGraph);
                foundSceneGraph.prefabReference = prefabRoot;
                foundSceneGraph.rootPrefabInstace = prefabInstance;
                if (Application.isPlaying)
                {
                    foundSceneGraph.FixPrefabInstanceandInitialize();
                }
                else
                {
                    EditorUtility.SetDirty(foundSceneGraph);
                    EditorSceneManager.MarkSceneDirty(foundSceneGraph.gameObject.scene);
                    PrefabUtility.RecordPrefabInstancePropertyModifications(foundSceneGraph);
                }
            }
            var foundCacheStates = prefabInstance.GetComponentsInChildren<CachedState>(true);
            foreach (var foundCacheState in foundCacheStates)
            {
                foundCacheState.SaveStepCache(CachedStateSystem.currentStepId);
            }
        }

        

        private static void WarnOnUndefinedLayers(GameObject root)
        {
            bool sceneDirty = false;
            foreach (var tran in root.GetComponentsInChildren<Transform>(true))
            {
                var go = tran.gameObject;
                if (IsOnUndefinedLayer(go))
                {
                    go.layer = 0;
                    sceneDirty = true;
                    if (!Application.isPlaying)
                        EditorUtility.SetDirty(go);
                }

            }

            if (!sceneDirty || Application.isPlaying)
                return;

            EditorSceneManager.MarkSceneDirty(root.scene);
            EditorSceneManager.SaveScene(root.scene);
        }

        public static bool IsOnUndefinedLayer(GameObject go)
        {
            var layerName = LayerMask.LayerToName(go.layer);
            return string.IsNullOrEmpty(layerName);
        }

        private static void RegeneratePaintIDs()
        {
            var allPaintTools = UnityEngine.Object.FindObjectsByType<PaintTool>(FindObjectsInactive.Include, FindObjectsSortMode.None);
            foreach (var paintTool in allPaintTools)
            {
                paintTool.NewID();
            }
        }

        public static void RegenerateSceneGraphIDs()
        {
            var allSceneGraphs = UnityEngine.Object.FindObjectsByType<TelraFen_SceneGraph>(FindObjectsInactive.Include, FindObjectsSortMode.None);
            foreach (var sceneGraph in allSceneGraphs)
            {
                sceneGraph.NewID();
            }
        }

        private static void OnHierarchyGUI(int instanceID, Rect selectionRect)
        {
            GUIEvent();
        }

        private static void GUIEvent()
        {
            var currEvent = Event.current;
            if (currEvent != null && currEvent.type == EventType.ValidateCommand &&
                (currEvent.commandName == "Copy" || currEvent.commandName == "Duplicate"))
            {
                sourceObjects = Selection.gameObjects;
            }
        }

        private static void CheckScene(SceneView view)
        {
            GUIEvent();
        }

        private static GameObject[] sourceObjects;
    }
}

#endif // UNITY_EDITOR
