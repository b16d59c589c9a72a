/*
 * Editor helpers that create, rename and delete scene assets linked to course nodes. Creation
 * instantiates a blank scene template under Assets. Renaming goes through the AssetDatabase and
 * then rewrites the scene's .meta guid to the node's id. Deletion removes a scene and its
 * in-project dependencies, optionally keeping those that other scenes use, and then removes
 * folders it has emptied. Each operation refreshes the AssetDatabase in a finally block.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Caffeine.Runtime.Core.Models;
using UnityEditor;
using UnityEditor.SceneTemplate;
using UnityEngine;
using Object = UnityEngine.Object;
using Path = System.IO.Path;

namespace Caffeine.Editor.Helpers
{
    public static class SceneHelper
    {
        public static String BlankScenePath = "Packages/com.caffeine/Editor/Scenes/Blank.scenetemplate";
        public static String DefaultScenePath = "Assets/";

        /// <summary>
        /// For example, the name "Intro" saves to "Assets/Intro.unity". Any exception gives false;
        /// if the template asset is missing, nothing is created and the result is still true.
        /// </summary>
        public static Boolean CreateEmptySceneWithName(String name)
        {
            try
            {
                var sceneTemplateAsset =
                    AssetDatabase.LoadAssetAtPath<SceneTemplateAsset>(BlankScenePath);
                if (sceneTemplateAsset != null)
                {
                    var savePath = DefaultScenePath + name + ".unity";
                    SceneTemplateService.Instantiate(sceneTemplateAsset, false, savePath);
                }
            }
            catch (Exception e)
            {
                return false;
            }
            finally
            {
                AssetDatabase.Refresh();
            }

            return true;
        }

        /// <summary>
        /// Renames the scene linked to the node to the file name of newPath, for example "Intro"
        /// from "Assets/Levels/Intro.unity". RenameAsset changes only the name and keeps the
        /// folder. It does nothing when the node has no scene path or newPath equals it.
        /// </summary>
        public static void RenameSceneWithForNode(String newPath, Node node)
        {
            if (node==null || String.IsNullOrEmpty(newPath))
            {
                return;
            }
            
            var sceneName = Path.GetFileNameWithoutExtension(newPath);
            if (String.IsNullOrEmpty(sceneName))
            {
                return;
            }

            var pathForScene = CourseHelper.Instance.GetScenePathForNode(node);

            if (String.IsNullOrEmpty(pathForScene))
            {
                return;
            }
            if (newPath == pathForScene)
            {
                return;
            }

            try
            {
                AssetDatabase.StartAssetEditing();
                var moveResult = AssetDatabase.RenameAsset(pathForScene, sceneName);
                
                // RenameAsset returns an empty string on success and an error message otherwise.
                if (!String.IsNullOrEmpty(moveResult))
                {
                    Debug.Log("Unable to update scene name. Error: " + moveResult);
                }
                // The guid rewrite runs even after a failed rename, still inside the editing
                // batch.
                CorrectSceneMetaGUIDForNode(node);
            }
            catch (Exception e)
            {
                Debug.Log("Unable to update scene name. Error: " + e.Message);
            }
            finally
            {
                AssetDatabase.StopAssetEditing();
                AssetDatabase.Refresh();
            }
        }

        /// <summary>
        /// Looks for the scene directly under Assets, using the node's SceneName, and replaces the
        /// first "guid:" line of its .meta with the node's IdString. Hyphens are removed because
        /// .meta guid values are written without them. A missing .meta file leaves everything
        /// unchanged; exceptions are logged and rethrown.
        /// </summary>
        public static void CorrectSceneMetaGUIDForNode(Node node)
        {
            var scenePath = "Assets/" + node.MetaData.SceneName + ".unity";
            
            try
            {
                var metaFilepath = scenePath + ".meta";
                var guidAdjustedId = node.MetaData.IdString.Replace("-", "");

                if (!File.Exists(metaFilepath))
                {
                    return;
                }
                
                var lines = File.ReadAllLines(metaFilepath);
                for (var i = 0; i < lines.Length; i++)
                {
                    var line = lines[i];
                    if (!line.StartsWith("guid:")) continue;
                    lines[i] = "guid: " + guidAdjustedId;
                    break;
                }

                File.WriteAllLines(metaFilepath, lines);
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                throw;
            }
            finally
            {
                AssetDatabase.Refresh();
            }
        }
        
        public static void DeleteSceneAtPath(String scenePath)
        {
            if (!File.Exists(scenePath))
            {
                return;
            }

            var inBackground = Thread.CurrentThread.IsBackground;
            // A background thread returns here, so AssetDatabase calls are made only from the
            // editor's main thread.
            if (inBackground)
            {
                Debug.Log("Background Thread: Unable to Uninstall Course Assets!");
                return;
            }

            var type = AssetDatabase.GetMainAssetTypeAtPath(scenePath);
            // The main asset type must be UnityEditor.SceneAsset, compared without regard to case,
            // so other asset types at the path are never deleted here.
            if (type == null || String.IsNullOrEmpty(type.FullName) ||
                type.FullName.ToLower() != "unityeditor.sceneasset")
            {
                return;
            }

            var sceneObject = AssetDatabase.LoadAssetAtPath(scenePath, type);
            if (sceneObject == null)
            {
                return;
            }

            var allSceneGUIDs = AssetDatabase.FindAssets("t:Scene");
            var allScenePaths = allSceneGUIDs
                .Select(AssetDatabase.GUIDToAssetPath)
                .Where(path => path.StartsWith("Assets/"))
                .ToList();

            // GetDependencies is recursive and lists the asset itself, so the scene file is part
            // of this deletion list.
            var dependenciesWithinProject = AssetDatabase.GetDependencies(scenePath)
                .Where(path => path.StartsWith("Assets/"))
                .ToArray();
            var sharedDependencies = new List<string>();
                        
            // Collects the in-project dependencies of every other scene under Assets, each counted
            // once. Each scene's list includes that scene, so the dialog below appears whenever
            // another scene exists under Assets.
            foreach (var dependency in allScenePaths)
            {
                if (dependency == scenePath) continue;

                var dependenciesForAssetBeingChecked = AssetDatabase.GetDependencies(dependency)
                    .Where(path => path.StartsWith("Assets/"))
                    .ToList();
                            
                foreach (var sDP in dependenciesForAssetBeingChecked.Where(sDP => !sharedDependencies.Contains(sDP)))
                {
                    sharedDependencies.Add(sDP);
                }
            }

            var keepSharedDependencies = false;
            if (sharedDependencies.Count >= 1)
            {
                keepSharedDependencies = EditorUtility.DisplayDialog("Shared Assets",
                    "Your project contains other scenes with shared assets from this scene. Would you like to keep the shared assets locally?",
                    "Yes", "No");
            }

            var directoriesToDelete = new HashSet<string>();
            try
            {
                AssetDatabase.StartAssetEditing();
                // Yes on the dialog removes the other scenes' dependencies from the list; No
                // deletes every in-project dependency of this scene.
                var assetPaths = keepSharedDependencies ? dependenciesWithinProject.Where(dPath => !sharedDependencies.Contains(dPath)).ToArray() : dependenciesWithinProject;

                DeleteAssetsFromArray(assetPaths);
                
                var assetDirectories = assetPaths.Select(Path.GetDirectoryName).Distinct();
                                        
                foreach (var dir in assetDirectories)
                {
                    if (String.IsNullOrEmpty(dir) || dir == "Assets" || !Directory.Exists(dir))
                    {
                        continue;
                    }
                    var filesInDirectory = Directory.GetFiles(dir,"*",SearchOption.AllDirectories);

                    // A folder counts as empty when each file below it is a .meta or a path in the
                    // deletion list.
                    var directoryIsEmpty = filesInDirectory.All(file => file.EndsWith(".meta") || assetPaths.Contains(file));
                                                
                    if (directoryIsEmpty)
                    {
                        directoriesToDelete.Add(dir);
                    }
                }

                // Deepest folders come first, ordered by separator count, so child folders are
                // removed before their parents are checked.
                var orderedDirectories = directoriesToDelete.OrderByDescending(dir => dir.Count(c => c == Path.DirectorySeparatorChar))
                    .ToList();
                                        
                foreach (var dir in orderedDirectories)
                {
                    try
                    {
                        // Rechecked at deletion time, since the files may have changed since the
                        // first check.
                        if (!Directory.Exists(dir) || !Directory.GetFiles(dir,"*",SearchOption.AllDirectories).All(f => f.EndsWith(".meta")))
                        {
                            continue;
                        }

                        // Unity keeps a folder's .meta beside the folder, so it is deleted with
                        // it.
                        File.Delete(dir + ".meta");
                        Directory.Delete(dir);
                    }
                    catch
                    {
                        // Ignore
                    }
                }
            }
            catch
            {
                // Ignore
            }
            finally
            {
                AssetDatabase.StopAssetEditing();
                AssetDatabase.Refresh();
            }
        }
        
        /// <summary>
        /// Deletes all paths in one DeleteAssets call and logs each path Unity reports as failed;
        /// exceptions are swallowed.
        /// </summary>
        private static void DeleteAssetsFromArray(String[] filePaths)
        {
            
            try
            {
                var outFailedPaths = new List<String>();
                AssetDatabase.DeleteAssets(filePaths, outFailedPaths);

                foreach (var failedPath in outFailedPaths)
                {
                    Debug.Log("Failed to cleanup at path:  " + failedPath);
                }
                
            }
            catch
            {
                // Ignore
            }
        }
    }

}
