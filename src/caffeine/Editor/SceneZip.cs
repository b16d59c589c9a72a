/*
 * Exports the active scene as a .unitypackage into a .temp folder under the node's work path. The
 * package always holds the scene and its non-code dependencies under Assets/. When the plus
 * setting is on and scripts belong to a custom assembly definition, it also adds that asmdef plus
 * either all scripts or the scripts the scene references. In that case it adds shader includes,
 * resources and streaming assets with their dependencies as well. The last destination and cleanup
 * paths are kept in static fields, and a warning is shown when several scenes end up in the
 * package.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Caffeine.Runtime.Core.Models;
using UnityEditor;
using UnityEngine;

using UnityEngine.SceneManagement;
using UnityEngine.UIElements;

using System.IO;

using Doppio.CustomAssembly;
using Doppio.Scripts;
using Doppio.Utils;
using Caffeine.Scriptables.Cache;

namespace Caffeine.Editor
{
    [Serializable]
    public class SceneZip
    {
        /// <summary>
        /// Set on each PackageScene run; shared by all instances, they keep the last run's values.
        /// </summary>
        public static string PackageDestination;
        public static string PackageCleanupPath;

        /// <summary>
        /// Runs synchronously, so the completion source is already settled when it is awaited.
        /// Errors are logged and then rethrown to the caller through that source. When the node has
        /// no work path, it returns without exporting and without changing the static paths.
        /// </summary>
        public async Task PackageScene(Node node)
        {
            TaskCompletionSource<object> tcs = new TaskCompletionSource<object>();

            var scene = SceneManager.GetActiveScene();

            try
            {
                var workPath = CourseHelper.Instance.GetWorkPathForNode(node);

                if (string.IsNullOrEmpty(workPath))
                {
                    return;
                }

                // Example: work path Projects/NodeA and scene Lab give
                // Projects/NodeA/.temp/Lab.unitypackage.
                PackageCleanupPath = workPath + "/.temp";

                Directory.CreateDirectory(PackageCleanupPath);

                PackageDestination = PackageCleanupPath + "/" + scene.name + ".unitypackage";
                
                // A set, so a path added by several collectors appears only once in the export.
                HashSet<string> assetsToInclude = new HashSet<string> { scene.path };
                
                // If either condition fails, only the scene and its non-code dependencies are
                // exported, in the else branch.
                if (BuilderSettings.Instance.EnableCaffeinePlus &&
                    CustomAssemblyProvider.AreScriptsAssociatedWithAsmdef())
                {
                    bool collectAllScripts = BuilderSettings.Instance.CollectAllScripts;
                    var asmdefPath = CustomAssemblyProvider.AssetPath();
                    var scriptsDetected = false;

                    // With an empty or missing asmdef path, no scripts or extra assets are added,
                    // but the scene dependencies still are.
                    if (!string.IsNullOrEmpty(asmdefPath) && File.Exists(asmdefPath))
                    {
                        assetsToInclude.Add(asmdefPath);
                        if (collectAllScripts)
                        {
                            var scripts = Assets.CollectAllScripts();
                            // A null or empty list leaves scriptsDetected false, which also skips
                            // shader includes, resources and streaming assets.
                            if (scripts != null && scripts.Count >= 1)
                            {
                                assetsToInclude.UnionWith(scripts);
                                scriptsDetected = true;
                            }
                        }
                        else
                        {
                            var sceneScriptReferences = References.CollectScriptDependenciesFromActiveScene();
                            var scriptReferences = sceneScriptReferences.scriptReferences;
                   
                            // fall back to all scripts case we exceed max attempts without compiling
                            if (scriptReferences != null && scriptReferences.Count >= 1)
                            {
                                // Reached only when collecting the scene's script references did
                                // not compile within the attempt limit; the dialog offers to add
                                // every script instead.
                                if (!sceneScriptReferences.willCompile && sceneScriptReferences.exceededMaxAttempts)
                                {
                                    if (EditorUtility.DisplayDialog("Error",
                                            "An issue was encountered while attempting to compile a list of scripts referenced by your scene. Would you like to include all scripts located in this project?",
                                            "Yes", "No"))
                                    {
                                        collectAllScripts = true;
                                        
                                    }
                                    else
                                    {
                                        collectAllScripts = false;
                                        // Completes the task early, so the final TrySetResult has
                                        // no effect. The export still goes ahead with no scripts,
                                        // because neither branch below adds any.
                                        tcs.SetResult(null);
                                    }
                                }
                                
                                if (collectAllScripts)
                                {
                                    var scripts = Assets.CollectAllScripts();
                                    if (scripts != null && scripts.Count >= 1)
                                    {
                                        assetsToInclude.UnionWith(scripts);
                                        scriptsDetected = true;
                                    }
                                }
                                else if (sceneScriptReferences.willCompile || !sceneScriptReferences.exceededMaxAttempts)
                                {
                                    scriptsDetected = true;
                                    assetsToInclude.UnionWith(sceneScriptReferences.scriptReferences);
                                }
                            }
                            else
                            {
                                scriptsDetected = false;
                            }
         
                        }

                        // Only when some scripts were added do the shader includes, resources,
                        // streaming assets and their dependencies join the package.
                        if (scriptsDetected)
                        {
                          
                            var cgIncludes = Assets.CollectAllShaderIncludes();
                            var allResources = Assets.CollectAllResources();
                            var allStreamingAssets = Assets.CollectStreamingAssets();
                            HashSet<string> assetsToCollectDependencies = new HashSet<string>(cgIncludes);
                            assetsToCollectDependencies.UnionWith(allResources);
                            assetsToCollectDependencies.UnionWith(allStreamingAssets);
                            var allDependencies = Assets.CollectDependenciesOfAssets(assetsToCollectDependencies.ToList());
                            
                            assetsToInclude.UnionWith(cgIncludes);
                            assetsToInclude.UnionWith(allResources);
                            assetsToInclude.UnionWith(allStreamingAssets);
                            assetsToInclude.UnionWith(allDependencies);
                            
                        }
                    }
                    
                    
                    // Code files are filtered out here, so scripts enter the package only through
                    // the branches above.
                    List<string> sceneDependenciesSansCode = CollectSceneDependencies(scene.path);
                    assetsToInclude.UnionWith(sceneDependenciesSansCode);
                    
                    CheckForAndWarnAboutMultipleScenes(assetsToInclude.ToList());
                    // Exported with default options, so nothing is expanded further and the set
                    // must already list every path.
                    AssetDatabase.ExportPackage(assetsToInclude.ToArray(), PackageDestination);
                }
                else
                {
                    assetsToInclude.UnionWith(CollectSceneDependencies(scene.path));

                    CheckForAndWarnAboutMultipleScenes(assetsToInclude.ToList());
                    AssetDatabase.ExportPackage(assetsToInclude.ToArray(), PackageDestination);
                }
                
                tcs.TrySetResult(null);
            }
            catch (Exception e)
            {
                Debug.Log("Error Creating Scene ZIP: " + e.Message);
                tcs.TrySetException(e);
            }

            await tcs.Task;
        }

        /// <summary>
        /// Only warns and does not stop the export. .unity paths are matched case-insensitively, so
        /// any scene pulled in as a dependency besides the active one triggers it.
        /// </summary>
        public static void CheckForAndWarnAboutMultipleScenes(List<string> assets)
        {
            var sceneFiles = assets.Where(path => path.EndsWith(".unity", StringComparison.OrdinalIgnoreCase)).ToList();
            if (sceneFiles.Count > 1)
            {
                EditorUtility.DisplayDialog("Multiple Scenes Detected",
                    "Multiple scene files were detected in the package. Please check the console for a list of included scenes.",
                    "OK");

                foreach (var scene in sceneFiles)
                {
                    Debug.Log("Included Scene: " + scene);
                }
            }
        }

        /// <summary>
        /// GetDependencies includes the scene path itself, and that path passes the filter.
        /// Dependencies outside Assets/, such as package paths, are dropped.
        /// </summary>
        public static List<string> CollectSceneDependencies(string scenePath)
        {
            string[] dependencies = AssetDatabase.GetDependencies(scenePath, true);
            var filtered = dependencies.Where(depPath =>
                depPath.StartsWith("Assets/") && !IsCodeFile(depPath)).ToList();
            return filtered;
        }

        /// <summary>
        /// Example: Player.CS counts as code after lowercasing, while .shader or .json files do
        /// not.
        /// </summary>
        private static bool IsCodeFile(string path)
        {
            string extension = Path.GetExtension(path).ToLowerInvariant();
            return extension == ".cs" || extension == ".dll" ||
                   extension == ".asmdef" || extension == ".asmref";
        }
    }
}
