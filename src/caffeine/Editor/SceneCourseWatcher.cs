/*
 * Keeps the editor in step with course scenes by reacting to scene opening, opened, saving and
 * saved events and to play-mode changes. Init subscribes the handlers and, on a later editor tick,
 * replays the opening and opened steps for the first scene in the current setup, so a scene that
 * is already open is handled the same way. The opening step brings up the game view and a tool
 * window. The opened step finds the Course and CachedStateSystem, raises OnCourseLoaded, adds
 * components, checks lighting data and reloads cached state. The saving step tidies course data
 * before the write, and the saved step rebuilds the preview camera.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Caffeine.Flow.Graphs.SceneGraphs;
using Caffeine.Pulse;
using Caffeine.Runtime.Course;
using Caffeine.Runtime.Core.Models;
using Caffeine.Runtime.Tools;
using Caffeine.Scriptables.Cache;
using Doppio.CustomAssembly;
using Doppio.Scripts;
using Doppio.Utils;
using Newtonsoft.Json.Linq;
using UnityEditor;
using UnityEditor.SceneManagement;
using UnityEngine;
using UnityEngine.SceneManagement;
using XNodeEditor;
using Object = UnityEngine.Object;
using Selection = UnityEditor.Selection;

namespace Caffeine.Editor
{
    public static class SceneCourseWatcher
    {
        /// <summary>
        /// Set by SceneIsOpened only when a scene contains a Course, so it keeps its earlier value
        /// when a later scene has none; the step-count check reads whatever it holds.
        /// </summary>
        private static Course _course;

        /// <summary>
        /// Raised by SceneIsOpened once a course with at least one step is known, before the
        /// transform constraint, preview camera and lighting-data steps run.
        /// </summary>
        public static event Action OnCourseLoaded;

        /// <summary>
        /// Can be called repeatedly: handlers are removed before being added, so each is registered
        /// once. In batch mode, or while entering or in play mode, it returns early and leaves the
        /// existing subscriptions as they are.
        /// </summary>
        public static void Init()
        {
            if (Application.isBatchMode || EditorApplication.isPlayingOrWillChangePlaymode)
                return;

            UnsetEventCallBacks();
            SetEventCallBacks();
        }

        /// <summary>
        /// The delayed block is not part of what UnsetEventCallBacks removes; delayCall runs it
        /// once on a later editor tick.
        /// </summary>
        private static void SetEventCallBacks()
        {
            EditorSceneManager.sceneOpening += SceneIsOpening;
            EditorSceneManager.sceneOpened += SceneIsOpened;
            EditorSceneManager.sceneSaved += SceneIsSaved;
            EditorSceneManager.sceneSaving += SceneIsSaving;

            EditorApplication.playModeStateChanged += PlayModeStateChanged;

            EditorApplication.delayCall += () =>
            {
                // Only the first scene in the setup is replayed; with no scenes set up
                // FirstOrDefault yields null and nothing happens.
                var sceneSetup = EditorSceneManager.GetSceneManagerSetup().FirstOrDefault();
                if (sceneSetup == null)
                    return;

                // Treated as a fresh Single-mode open; the opened step is not called directly but
                // waits until the scene is actually loaded.
                SceneIsOpening(sceneSetup.path, OpenSceneMode.Single);
                ReplayOpenedWhenLoaded(sceneSetup.path);
            };
        }

        // Waits across editor ticks, without blocking, until the scene is loaded, then replays
        // the opened step; stops if the scene is no longer valid.
        private static void ReplayOpenedWhenLoaded(string path)
        {
            var scene = SceneManager.GetSceneByPath(path);
            if (!scene.IsValid())
                return;

            if (!scene.isLoaded)
            {
                EditorApplication.delayCall += () => ReplayOpenedWhenLoaded(path);
                return;
            }

            // The mode passed here is not read by SceneIsOpened.
            SceneIsOpened(scene, OpenSceneMode.Additive);
        }

        /// <summary>
        /// Removing a handler that was never added has no effect, so this also runs cleanly before
        /// the first subscription.
        /// </summary>
        private static void UnsetEventCallBacks()
        {
            EditorSceneManager.sceneOpening -= SceneIsOpening;
            EditorSceneManager.sceneOpened -= SceneIsOpened;
            EditorSceneManager.sceneSaved -= SceneIsSaved;
            EditorSceneManager.sceneSaving -= SceneIsSaving;

            EditorApplication.playModeStateChanged -= PlayModeStateChanged;
        }

        // opening
        private static void SceneIsOpening(string path, OpenSceneMode mode)
        {
            // Scenes that are not courses open without any window changes.
            if (!CourseHelper.Instance.IsScenePathACourse(path))
                return;

            // The GameView type is internal to the editor assembly, so it is looked up by its
            // assembly-qualified name; GetWindow then finds or creates that window.
            var consoleType = Type.GetType("UnityEditor.GameView,UnityEditor");
            EditorWindow.GetWindow(consoleType);

            // The false argument is the focus flag, so the tool window is found or created without
            // taking focus.
            EditorWindow.GetWindow<Windows.CaffeineWindow>("Caffeine", false);
        }

        // opened
        private static void SceneIsOpened(Scene scene, OpenSceneMode mode)
        {
            // Variables
            CachedStateSystem cachedStateSystem = null;


            // Get the course from the scene
            foreach (var root in scene.GetRootGameObjects())
            {
                var courseFromScene = root.GetComponentInChildren<Course>(true);
                var cachedSystem = root.GetComponentInChildren<CachedStateSystem>(true);
                if (courseFromScene != null)
                {
                    _course = courseFromScene;
                }

                if (cachedSystem != null)
                {
                    cachedStateSystem = cachedSystem;
                }


                if (_course != null && cachedStateSystem != null)
                    break;
            }


            // Example: a course with 0 steps exits here, so no event fires, nothing is added and
            // the selection is left unchanged.
            if (_course == null || _course.steps.Count <= 0)
                return;


            // Attach any necessary essential components to the course
            OnCourseLoaded?.Invoke();

            // Looks for a CourseRoom in all loaded scenes, not only in the scene that was opened.
            AddTransformConstraintIfMissing();
            AddCleanPreviewCamera(scene);

            CheckAndCorrectSceneAssetDataForImportedScene(scene);


            // Make sure the course is selected
            Selection.activeGameObject = _course.gameObject;


            // reset the step on restart
            var node = Utilities.Nodes.GetNodeFromScenePath(scene.path);
            // Both a node for this scene path and a cached state system in this scene are required
            // before the reload.
            if (node == null || cachedStateSystem == null)
                return;


            if (CachedStateSystemEditor.Instance == null)
                return;


            CachedStateSystemEditor.Instance.ReloadCase();
        }

        // Adds [Transforom Constraint] to course if it isnt already added. Don't bloat your scene.
        public static void AddTransformConstraintIfMissing()
        {
            // Only the first CourseRoom found gets the constraint. Checking for an existing
            // component first keeps repeated opens from stacking copies.
            var course = Object.FindObjectOfType<CourseRoom>();

            if (course == null)
                return;

            var constraint = course.gameObject.GetComponent<TransformConstraint>();
            if (constraint != null)
                return;

            course.gameObject.AddComponent<TransformConstraint>();
        }

        /// <summary>
        /// The work is deferred to a later editor tick. The active scene's node is matched to its
        /// loaded local node, and a dialog appears only when the remote export time is later.
        /// </summary>
        public static void CheckOpenedSceneForUpdates()
        {
            EditorApplication.delayCall += () =>
            {
                // Get (Online) Node based on the scene
                var remoteNode = Utilities.Nodes.GetNodeFromScenePath(
                    SceneManager.GetActiveScene().path);

                if (remoteNode == null)
                    return;

                // Get the Local node case our scene graph
                var localNode = Utilities.Nodes.GetLoadedNodeFrom(remoteNode);

                if (localNode == null)
                    return;

                // Compare if local node time is greater than node from online
                // if so, notify an update of this experience
                if (localNode.MetaData.LastExportOn < remoteNode.MetaData.LastExportOn)
                {
                    // Only a strictly later remote export time shows the dialog; equal times show
                    // nothing. The time is formatted as month/day/year with a 12-hour clock.
                    EditorUtility.DisplayDialog("Update",
                        "There is a newer version online available for this experience. It was last updated by " +
                        remoteNode.MetaData.LastExportBy + " on " +
                        remoteNode.MetaData.LastExportOn.ToString("MM/dd/yyyy 'at' hh:mm:ss tt"), "Ok");
                }
            };
        }

        /// <summary>
        /// Among the scene's dependencies it finds lighting data assets and reads each one's
        /// serialized m_Scene reference. If that reference is named like this scene, the method
        /// stops. Otherwise it copies the asset beside the scene as &lt;sceneName&gt;.asset, points
        /// the copy's m_Scene at this scene through a JSON round-trip, makes the copy the current
        /// lighting data and saves the scene. Exceptions are logged and not rethrown.
        /// </summary>
        private static void CheckAndCorrectSceneAssetDataForImportedScene(Scene scene)
        {
            try
            {
                // An unsaved scene has an empty path, and with no lighting data assigned there is
                // nothing to check.
                if (string.IsNullOrEmpty(scene.path) || Lightmapping.lightingDataAsset == null)
                    return;


                string sceneName = Path.GetFileNameWithoutExtension(scene.path);


                SceneAsset sceneAsset = AssetDatabase.LoadAssetAtPath<SceneAsset>(scene.path);
                string[] dependencies = AssetDatabase.GetDependencies(scene.path, true);
                // Removes every .unity path, the scene itself included, then appends the scene
                // path once so it is checked last.
                List<string> dependenciesMinusSceneAsset = dependencies
                    .Where(path => !path.EndsWith(".unity", StringComparison.OrdinalIgnoreCase)).ToList();
                dependenciesMinusSceneAsset.Add(scene.path);

                foreach (var dependency in dependenciesMinusSceneAsset)
                {
                    // The type is compared by its full name as a string; paths with no known main
                    // type are skipped.
                    var assetType = AssetDatabase.GetMainAssetTypeAtPath(dependency)?.ToString();
                    if (string.IsNullOrEmpty(assetType))
                        continue;

                    if (assetType == "UnityEditor.LightingDataAsset")
                    {
                        var lightingDataAsset = AssetDatabase.LoadAssetAtPath<LightingDataAsset>(dependency);
                        if (lightingDataAsset != null)
                        {
                            var serializedObject = new SerializedObject(lightingDataAsset);
                            var sceneProperty = serializedObject.FindProperty("m_Scene");
                            if (sceneProperty == null)
                                continue;

                            // A match ends the whole method, not just this asset. Example: for
                            // Assets/Courses/Lab.unity, a lighting asset whose m_Scene is named
                            // Lab stops here.
                            if (sceneProperty.objectReferenceValue != null &&
                                sceneProperty.objectReferenceValue.name == sceneName)
                                return;

                            string name = Path.GetFileNameWithoutExtension(scene.path);
                            // The folder comes from removing the file name. Example:
                            // Assets/Courses/Lab.unity gives Assets/Courses/, and the two appends
                            // below make Assets/Courses//Lab.asset.
                            string destPath = scene.path.Replace(Path.GetFileName(scene.path), "");

                            Directory.CreateDirectory(destPath);
                            destPath += "/" + name;
                            destPath += ".asset";

                            // CopyAsset returns false on failure; nothing more happens for this
                            // asset and the loop moves on.
                            if (AssetDatabase.CopyAsset(dependency, destPath))
                            {
                                var newLightingDataAsset = AssetDatabase.LoadAssetAtPath<LightingDataAsset>(destPath);
                                newLightingDataAsset.name = name;
                                if (newLightingDataAsset != null)
                                {
                                    // Convert scene referece to an instance object reference
                                    var objectID = GlobalObjectId.GetGlobalObjectIdSlow(sceneAsset);

                                    // Overwrite data
                                    var json = EditorJsonUtility.ToJson(newLightingDataAsset);

                                    // The copy is written to JSON, its LightingDataAsset.m_Scene
                                    // file id, guid and identifier type are replaced with the
                                    // scene asset's global object id parts, and the JSON is
                                    // written back over the copy.
                                    var obj = JObject.Parse(json);
                                    var token = obj.SelectToken("LightingDataAsset.m_Scene");
                                    if (token != null)
                                    {
                                        token["fileID"] = objectID.targetObjectId;
                                        token["guid"] = objectID.assetGUID.ToString();
                                        token["type"] = objectID.identifierType;
                                    }

                                    var newJson = obj.ToString();
                                    EditorJsonUtility.FromJsonOverwrite(newJson, newLightingDataAsset);

                                    // Save
                                    EditorUtility.SetDirty(newLightingDataAsset);
                                    // The copy becomes the active lighting data before the save.
                                    // Saving raises sceneSaving and sceneSaved, so this class's
                                    // save handlers run from inside the opened step.
                                    Lightmapping.lightingDataAsset = newLightingDataAsset;
                                    EditorSceneManager.SaveScene(scene);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Only the message is logged, and any changes made before the failure stay in
                // place.
                Debug.Log("Exception: " + e.Message);
            }
        }

        // Saved
        private static void SceneIsSaved(Scene scene)
        {
            // Runs after every save of a course scene and replaces any preview camera already in
            // it.
            if (!CourseHelper.Instance.IsScenePathACourse(scene.path))
                return;

            // Reposition preview camera
            AddCleanPreviewCamera(scene);
        }

        // Saving
        private static void SceneIsSaving(Scene scene, string path)
        {
            if (!CourseHelper.Instance.IsScenePathACourse(scene.path))
                return;

            if (!scene.IsValid())
                return;

            // Searches every loaded scene, not only the one being saved. The Course is read from
            // the same GameObject as the cached state system.
            var cachedState = Object.FindObjectOfType<CachedStateSystem>();
            if (cachedState != null)
            {
                cachedState.RemoveEmptySteps();
                cachedState.GetComponent<Course>().OnValidate();
                // Caches the step whose id is held in the static CachedStateSystem.currentStepId.
                cachedState.CacheStep(CachedStateSystem.currentStepId);
            }


            // FindGameObjectsWithTag returns only active objects, so inactive EditorOnly objects
            // survive. The ones found are destroyed in the open scene too, not just left out of
            // the file.
            var objectsToRemove = GameObject.FindGameObjectsWithTag("EditorOnly");
            foreach (var obj in objectsToRemove)
            {
                Object.DestroyImmediate(obj);
            }

            var course = Object.FindObjectOfType<Course>();
            if (course != null)
            {
                course.SetStepIndex();
            }

            var modelManager = Object.FindObjectOfType<ModelManager>();
            if (modelManager != null)
            {
                modelManager.UpdateCalculatedPivotPositionsWith(modelManager.gameObject);
            }
            
            
            // Double check that the Course Module Script was properly added as part of the
            var courseModule = Object.FindObjectOfType<CourseModule>();
            // With no CourseModule anywhere, the first root named module in any letter case
            // (Module, MODULE) gets one. With no such root, nothing is added.
            if (courseModule == null)
            {
                foreach (var root in scene.GetRootGameObjects())
                {
                    if (root.transform.name.ToLower() != "module") continue;
                    root.AddComponent<CourseModule>();
                    break;
                }
            }
            

            // Set inital state for path serialization
            var scenegraphs = Object.FindObjectsOfType<TelraFen_SceneGraph>(true);
            // The true argument includes inactive graphs.
            foreach (var graph in scenegraphs)
            {
                graph.SetPrefabInstanceReferences();
            }

            // Without a CourseRoom the remaining steps are all skipped: bounds, patient action
            // nodes, the cached-state editor save and ID regeneration.
            var courseRoom = Object.FindObjectOfType<CourseRoom>();
            if (courseRoom == null)
                return;

            // Bounds are updated only when a model manager exists.
            if (modelManager != null)
            {
                var bounds = ModelManager.GetCollectedModelsBounds(modelManager.gameObject);
                courseRoom.modelsBounds = bounds;
            }


            // Inactive patients are included; the bool test uses Unity's destroyed-object check.
            var patient = Object.FindObjectOfType<TelraFen_PulsePatient>(true);

            if (patient)
            {
                patient.FindActionNodesinScene();
            }

            if(CachedStateSystemEditor.Instance) CachedStateSystemEditor.Instance.Save();

            // Runs last, after every other save step has changed the scene.
            HierarchyWatcher.RegenerateSceneGraphIDs();
        }


        /// <summary>
        /// When leaving edit mode from prefab mode, the editor first returns to the previous stage.
        /// On entering play or edit mode, the node editor window is closed on a later tick.
        /// GetWindow creates a window when none exists, so a window is opened and then closed in
        /// either case.
        /// </summary>
        private static void PlayModeStateChanged(PlayModeStateChange state)
        {
            switch (state)
            {
                case PlayModeStateChange.ExitingEditMode:
                    var currentStage = StageUtility.GetCurrentStage();

                    if (currentStage is PrefabStage)
                    {
                        StageUtility.GoBackToPreviousStage();
                    }

                    break;
                case PlayModeStateChange.EnteredPlayMode:
                    var existingGraphWindow = EditorWindow.GetWindow<NodeEditorWindow>();

                    if (existingGraphWindow != null)
                    {
                        // Close runs on a later editor tick rather than inside the play-mode
                        // callback.
                        EditorApplication.delayCall += () => existingGraphWindow.Close();
                    }

                    break;
                case PlayModeStateChange.EnteredEditMode:
                    var existingGraphWindow1 = EditorWindow.GetWindow<NodeEditorWindow>();

                    if (existingGraphWindow1 != null)
                    {
                        EditorApplication.delayCall += () => existingGraphWindow1.Close();
                    }

                    break;
            }
        }


        /// <summary>
        /// Only components on root objects are removed; children are not searched. If the resource
        /// is missing or is not a GameObject, the old cameras and DoNotTouch roots are still gone
        /// and no new camera is added.
        /// </summary>
        private static void AddCleanPreviewCamera(Scene scene)
        {
            if (!scene.IsValid())
                return;

            // If there is already a camera in the scene
            foreach (var root in scene.GetRootGameObjects())
            {
                if (root == null)
                {
                    continue;
                }

                var previewCameras = root.GetComponents<PreviewCamera>();
                foreach (var cam in previewCameras)
                {
                    if (cam == null)
                    {
                        continue;
                    }

                    Object.DestroyImmediate(cam);
                }
            }

            // Example: roots named DoNotTouch or donottouch_old are destroyed, and a root named
            // Camera_DoNotTouch is kept.
            foreach (var root in scene.GetRootGameObjects())
            {
                if (root == null)
                {
                    continue;
                }

                if (root.name.ToLower().StartsWith("donottouch"))
                {
                    Object.DestroyImmediate(root);
                }
            }


            // Load asset from resource folder
            var previewCamera = Resources.Load("EditorAssets/DoNotTouch");
            if (previewCamera == null)
                return;


            // Instantiate and rename object as 'preview camera'
            var obj = Object.Instantiate(previewCamera) as GameObject;

            if (obj == null)
                return;

            
            // Instantiate appends (Clone) to the name; renaming restores DoNotTouch so the next
            // pass above finds and replaces it.
            obj.transform.name = "DoNotTouch";
            // Instantiate puts the object in the active scene; moving it places it in the given
            // scene when the two differ.
            SceneManager.MoveGameObjectToScene(obj, scene);
        }
    }
}
