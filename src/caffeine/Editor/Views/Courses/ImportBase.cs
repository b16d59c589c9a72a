/*
 * Downloads a course's or course template's scene archive and unpacks it into a temporary work
 * folder beside the project's Assets folder. It then copies the unpacked entries into the project
 * and imports them. StartImport drives the flow: it locates the scene asset, DownloadSceneZip and
 * DownloadAssetAsync save it to the node's local folder, and ExtractSceneAsset unpacks it and
 * calls CustomImportForNode. CustomImportForNode imports every non-scene entry first, then exactly
 * one scene, asking the user to pick when several are found. The static scene fields carry state
 * between these passes, so ExtractSceneAsset resets them before each run.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Caffeine.Editor.Nodes;
using SharpCompress.Common;
using SharpCompress.Readers;
using Newtonsoft.Json;
using SharpCompress;
using Caffeine.Runtime.Core.Models;
using Caffeine.Runtime.Transfers;
using Caffeine.Runtime.Core.Utilities;
using API = Caffeine.Runtime.Transfers.API;
using UnityEditor;
using UnityEditor.PackageManager;
using UnityEditor.SceneManagement;
using UnityEngine;
using UnityEngine.SceneManagement;
using Directory = System.IO.Directory;


namespace Caffeine.Editor.Views.Courses
{
    [InitializeOnLoad]
    public class ImportBase
    {
        #region Protected Content Variables

        /// <summary>
        /// Completion callback slot available to subclasses.
        /// </summary>
        protected Action Completion;
        /// <summary>
        /// Node whose assets are imported; it must be set before StartImport, since every download
        /// and path step reads its Name, Id and MetaData.
        /// </summary>
        protected Node CourseNode;
        /// <summary>
        /// Download progress as a percentage from 0 to 100; LoadingBar divides it by 100 for the
        /// progress bar, so 42.5 shows as 0.425.
        /// </summary>
        protected double SceneZipProgress;
        protected string SceneZipImportProgressDetailsText;
        /// <summary>
        /// Set only around the awaited download in DownloadAssetAsync; LoadingBar polls it every
        /// editor tick to show or clear the progress bar.
        /// </summary>
        protected bool IsDownloading;

        #endregion

        #region Private Content Variables

        /// <summary>
        /// Maps each scene entry's "pathname" file path to that scene's file name without
        /// extension, as collected while other assets are imported.
        /// </summary>
        private static Dictionary<string, string> _scenePathsToImport;
        private static string _selectedScenePath;
        private static int _sceneCount;
        #endregion
        #region Init

        /// <summary>
        /// Registers once per domain load; when the "ContentImporting" session flag is true after
        /// an assembly reload, it clears the flag and reopens the active scene on the next editor
        /// tick.
        /// </summary>
        static ImportBase()
        {
            AssemblyReloadEvents.afterAssemblyReload += () =>
            {
                if (SessionState.GetBool("ContentImporting", false))
                {
                    SessionState.SetBool("ContentImporting", false);

                    // The scene is captured now and its path is reopened later through delayCall,
                    // so the reopen happens after the reload callback has returned.
                    var scene = SceneManager.GetActiveScene(); 
                    if (scene.IsValid())
                    {
                        EditorApplication.delayCall += () =>
                        {
                            EditorSceneManager.OpenScene(scene.path);
                        };
                    }
                }
            };
        }

        #endregion

        #region Content Imports

        /// <summary>
        /// Runs download then extraction in that order, because ExtractSceneAsset looks for the
        /// file at the same path DownloadSceneZip writes to; a missing or empty asset list ends the
        /// import quietly.
        /// </summary>
        protected async Task StartImport()
        {
            // LoadingBar is hooked to every editor update before the download starts so progress
            // is shown throughout it.
            EditorApplication.update += LoadingBar;
            
            var courseAssets = await CourseNode.GetNodeAssets();
            if (courseAssets == null)
            {
                Debug.Log("Failed to retrieve assets from remote server.  Check internet connection and try again.");
                return;
            }
            
            if(courseAssets.Count < 1) return;

            // A substring match on "SCENE_ZIP" only decides whether to continue; the download
            // itself selects the asset by its exact DataType.
            var sceneZipAsset = courseAssets.FirstOrDefault(a => a.MetaData.DataType.Contains("SCENE_ZIP"));
            if (sceneZipAsset != null)
            {
                await DownloadSceneZip(courseAssets);
                await ExtractSceneAsset();
            }
            else
            {
                Debug.Log("Unable to locate scene asset!");
            }
        }
        
        private void LoadingBar()
        {
           
            if(IsDownloading)
                EditorUtility.DisplayProgressBar("Downloading", SceneZipImportProgressDetailsText, (float)SceneZipProgress / 100);
            else
                EditorUtility.ClearProgressBar();
        }
        
        /// <summary>
        /// Rebuilds the package path with the same name sanitising and type switch as
        /// DownloadSceneZip, so changes to either must be mirrored; types other than "COURSE" and
        /// "COURSE_TEMPLATE" leave the path empty and end here.
        /// </summary>
        private async Task ExtractSceneAsset()
        {
            var extractedScenePath = string.Empty;
        
            var invalidChars = Path.GetInvalidFileNameChars().Select(c => c.ToString()).ToArray();
            // Strips every invalid file name character from the node name; for example, where ':'
            // and '/' are invalid, "Intro: Lab/1" becomes "Intro Lab1".
            var sceneName = invalidChars.Aggregate(CourseNode.Name, (current, stringCharacter) => current.Replace(stringCharacter, ""));


            switch (CourseNode.MetaData.DataType)
            {
                case "COURSE":
                    extractedScenePath =  LocalCourseNodeUpdater.COURSES_NODE_PATH + "/" + CourseNode.Id.ToString() + "/" + $"{sceneName}"+ ".unitypackage";
                    break;
                
                case "COURSE_TEMPLATE":
                    extractedScenePath = LocalTemplateNodeUpdater.TEMPLATES_NODE_PATH + "/" + CourseNode.Id.ToString() + "/" + $"{sceneName}" + ".unitypackage";
                    break;
            }

            // exit if there is no zip
            if(string.IsNullOrEmpty(extractedScenePath)
               || !File.Exists(extractedScenePath))
            {
                Debug.Log("Unable to locate course zip file.");
                return;
            }
            
           
            var projectDataPath = Application.dataPath;
            var projectDataFolder = new DirectoryInfo(projectDataPath);

            if (projectDataFolder.Parent != null)
            {
                // Scene bookkeeping is reset before extraction, because CustomImportForNode adds
                // to these static fields and a previous run's scenes would otherwise remain.
                _scenePathsToImport = new Dictionary<string, string>();
                _sceneCount = 0;
                _selectedScenePath = string.Empty;
                try
                {
                    // Work folder sits in the project root beside Assets, outside Assets itself;
                    // CustomImportForNode scans this same path.
                    var workPath = projectDataFolder.Parent + "/CTemp/Import Package";
                    Directory.CreateDirectory(workPath);
                    ExtractTarGz(extractedScenePath, workPath);
                
                    await CustomImportForNode(CourseNode);

                    //Clean up folders and files
                    CleanupImportTempFiles();

                    if (File.Exists(extractedScenePath))
                    {
                        File.Delete(extractedScenePath);
                    }
                }
                catch (Exception e)
                {
                    CleanupImportTempFiles();
                    if (File.Exists(extractedScenePath))
                    {
                        File.Delete(extractedScenePath);
                    }

                    Console.WriteLine(e);
                    throw;
                }
            }
        }
        /// <summary>
        /// Builds "&lt;type folder&gt;/&lt;node id&gt;/&lt;sanitised name&gt;.unitypackage",
        /// creating the id folder first so the download can write into it.
        /// </summary>
        private async Task DownloadSceneZip(List<Asset> courseAssets)
        {
            var mediaMetaData = "SCENE_ZIP";
            var downloadPath = string.Empty;
            var invalidChars = Path.GetInvalidFileNameChars().Select(c => c.ToString()).ToArray();
            var sceneName = invalidChars.Aggregate(CourseNode.Name, (current, stringCharacter) => current.Replace(stringCharacter, ""));


            switch (CourseNode.MetaData.DataType)
            {
                case "COURSE":
                    downloadPath = LocalCourseNodeUpdater.COURSES_NODE_PATH + "/" + CourseNode.Id.ToString();
                    Directory.CreateDirectory(downloadPath);
                    downloadPath += "/" + $"{sceneName}" + ".unitypackage";
                    break;
                
                case "COURSE_TEMPLATE":
                    downloadPath = LocalTemplateNodeUpdater.TEMPLATES_NODE_PATH + "/" + CourseNode.Id.ToString();
                    Directory.CreateDirectory(downloadPath);
                    downloadPath += "/" + $"{sceneName}" + ".unitypackage";
                    break;
            }

            // Unknown data types leave the path empty, and nothing is downloaded.
            if (string.IsNullOrEmpty(downloadPath)) return;
            
            await DownloadAssetAsync(ExportType.Scene, courseAssets, mediaMetaData, downloadPath);
        }
        /// <summary>
        /// Selects the single asset whose DataType equals metaData and streams it to filePath; more
        /// than one match throws, and no match returns without downloading.
        /// </summary>
        private async Task DownloadAssetAsync(ExportType type, List<Asset> nodeAssets, string metaData, string filePath)
        {
            //Check for multiple matching assets and throw for them
            if (nodeAssets.Count(i => i.MetaData.DataType.Replace(" ", "") == metaData) > 1)
            {
                throw new Exception("Multiple assets found on server: " + metaData);
            }

            var remoteAsset = nodeAssets.SingleOrDefault(i => i.MetaData.DataType == metaData);
            if (remoteAsset == null)
            {
                return;
            }
           
            try
            {
                var presignDetails = await API.GetPresignedDownload(remoteAsset.Key);
                var download = new Download(presignDetails.url, filePath);
                switch (type)
                {
                    case ExportType.Scene:
                        // Only scene downloads report progress; the handler copies the formatted
                        // statistics and percentage into the fields LoadingBar reads.
                        download.Progress += (upload, progress) =>
                        {
                            SceneZipImportProgressDetailsText = upload.Statistics.PrettyFormattedDetails();
                            SceneZipProgress = progress;
                        };
                        break;
                  
                    default:
                        break;
                }

                // IsDownloading is cleared in both the success and exception paths so the progress
                // bar is removed even when the download fails.
                IsDownloading = true;
                await download.Start(s => { });
                IsDownloading = false;
            }
            catch (Exception e)
            {
                IsDownloading = false;
                Console.WriteLine(e);
                throw;
            }
        }

        /// <summary>
        /// Expects the archive already unpacked into the work folder and the static scene fields
        /// already reset. Asset editing is batched and auto refresh is paused while files are
        /// copied, and the finally block restores both and refreshes.
        /// </summary>
        public static async Task CustomImportForNode(Node node)
        {
            var projectDataPath = Application.dataPath;
            var projectDataFolder = new DirectoryInfo(projectDataPath);
            
            try
            {
                
                if (projectDataFolder.Parent != null)
                {
                    AssetDatabase.Refresh();
                    
                    var workPath = projectDataFolder.Parent + "/CTemp/Import Package";
                    Directory.CreateDirectory(workPath);
                    
                    // Each unpacked entry has a file ending in "pathname" whose text is the
                    // entry's destination path in the project, with "asset" and "asset.meta"
                    // beside it.
                    var assetPaths = Directory.GetFiles(workPath, "*.*", SearchOption.AllDirectories)
                        .Where(f => f.EndsWith("pathname"))
                        .ToList();
                    
                    AssetDatabase.StartAssetEditing();
                    
                    AssetDatabase.DisallowAutoRefresh();
                    
                    // First pass with force false: ordinary assets are imported now, while .unity
                    // entries are only recorded in the scene fields.
                    foreach (var path in assetPaths)
                    {
                        ImportAssetAtPathForNode(path, false, node);
                    }

                    // With one recorded scene it is imported directly; with none, no scene is
                    // imported.
                    if (_sceneCount == 1)
                    {
                        if(_scenePathsToImport.Count < 1) return;
                        var result = _scenePathsToImport.Keys.ToArray()[0];
                        _selectedScenePath = result;
                        ImportAssetAtPathForNode(_selectedScenePath, true, node);
                    }
                    else if(_sceneCount > 1)
                    {
                        var completionTask = new TaskCompletionSource<string>();
                        // Passes the scene names to the selection prompt and maps the returned
                        // name back to its pathname entry; if names repeat, the first match wins,
                        // and an unmatched answer gives a null key, so no scene is imported.
                        var sceneResponse = await MultipleScenesDetected.InitWithMultipleScenePaths(_scenePathsToImport.Values.ToArray(), completionTask);
                        var element = _scenePathsToImport.FirstOrDefault(c => c.Value == sceneResponse);
                        if (!string.IsNullOrEmpty(element.Key))
                        {
                            _selectedScenePath = element.Key;
                            ImportAssetAtPathForNode(_selectedScenePath, true, node);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                AssetDatabase.StopAssetEditing();
                AssetDatabase.AllowAutoRefresh();
                AssetDatabase.Refresh();
                Debug.Log("Import Exception: " + e.Message);
            }
            finally
            {
                
                AssetDatabase.StopAssetEditing();
                AssetDatabase.AllowAutoRefresh();
                AssetDatabase.Refresh();
            }
        }
        
        /// <summary>
        /// Resolves one entry's destination from its pathname file, skipping missing entries,
        /// destinations under "Packages/" and entries without an asset file.
        /// </summary>
        private static void ImportAssetAtPathForNode(string path, bool force, Node node)
        {
            var pathFileInfo = new FileInfo(path);
            if(!pathFileInfo.Exists) return;
           
            var destinationPath = File.ReadAllText(pathFileInfo.FullName);
            if(destinationPath.StartsWith("Packages/")) return;

            var assetFilePath = pathFileInfo.Directory?.FullName + "/asset";
            var assetFileInfo = new FileInfo(assetFilePath);
            if (!assetFileInfo.Exists) return;
            
            var assetMetaPath = pathFileInfo.Directory?.FullName + "/asset.meta";
            var assetMetaFileInfo = new FileInfo(assetMetaPath);
            var metaDestination = destinationPath + ".meta";

            // With force false a scene is deferred instead of copied, so only the scene chosen in
            // CustomImportForNode is ever written.
            if (destinationPath.EndsWith(".unity") && !force)
            {
                var n = Path.GetFileNameWithoutExtension(destinationPath);
                _scenePathsToImport.Add(path, n);               
                _sceneCount += 1;
            }
            else
                ImportAssetToPath(assetFileInfo, assetMetaFileInfo, destinationPath, metaDestination, node);
        }

        /// <summary>
        /// Copies one entry to its destination and imports it synchronously. Assembly definition
        /// files are skipped, matched case-insensitively, and scene entries are renamed and given a
        /// GUID taken from the node before copying.
        /// </summary>
        private static void ImportAssetToPath(FileInfo asset, FileInfo assetMeta, string destinationPath, string metaDestination, Caffeine.Runtime.Core.Models.Node node)
        {
            try
            {
                if (destinationPath.ToLower().EndsWith(".asmdef"))
                {
                    return;
                }

                if (destinationPath.EndsWith(".unity"))
                {
                    // The scene's current file name is replaced everywhere it appears in both
                    // paths by the sanitised node name; for example, "Assets/Scenes/abc123.unity"
                    // becomes "Assets/Scenes/Intro Lab1.unity".
                    var sceneIdNew = Path.GetFileNameWithoutExtension(destinationPath);

                    var invalidChars = Path.GetInvalidFileNameChars().Select(c => c.ToString()).ToArray();
                    var nameNoInvalidChars = invalidChars.Aggregate(node.Name, (current, stringCharacter) => current.Replace(stringCharacter, ""));
                    node.MetaData.SceneName = nameNoInvalidChars;
                    
                    // UpdateNode is async void and not awaited, so the remote update continues in
                    // the background while the copy proceeds.
                    UpdateNode(node);
                    destinationPath = destinationPath.Replace(sceneIdNew, node.MetaData.SceneName);
                    metaDestination = metaDestination.Replace(sceneIdNew, node.MetaData.SceneName);
                    
                    if (File.Exists(assetMeta.FullName))
                    {
                        // The node's IdString with dashes removed becomes the scene's GUID; for
                        // example, "12ab-34cd" becomes "12ab34cd". It is written into the first
                        // "guid:" line of the unpacked meta file, which is copied afterwards.
                        var guidString = node?.MetaData?.IdString.Replace("-", "");
                        var metaLines = File.ReadAllLines(assetMeta.FullName);
                        for (int i = 0; i < metaLines.Length; i++)
                        {
                            string line = metaLines[i];
                            if (!line.StartsWith("guid:"))
                                continue;
                            metaLines[i] = "guid: " + guidString;
                            break;
                        }
                        File.WriteAllLines(assetMeta.FullName, metaLines);
                    }
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                throw;
            }

            // Each invalid path character is replaced with '_' in both destinations before the
            // containment check.
            var invalidPathChars = Path.GetInvalidPathChars();
            foreach (var invalidChar in invalidPathChars)
            {
                destinationPath = destinationPath.Replace(invalidChar, '_');
                metaDestination = metaDestination.Replace(invalidChar, '_');
            }

            // An asset is written only if both it and its meta file resolve inside the project
            // folder; for example, "../Other/x.png" resolves outside it and is skipped.
            if (!IsInsideProjectFolder(destinationPath) || !IsInsideProjectFolder(metaDestination))
            {
                Debug.Log("Skipping asset with destination outside the project: " + destinationPath);
                return;
            }

            var dir = Path.GetDirectoryName(destinationPath);
            if (!string.IsNullOrEmpty(dir))
            {
                Directory.CreateDirectory(dir);
            }
            // Existing files at the destination are overwritten.
            asset.CopyTo(destinationPath, true);
            if (assetMeta.Exists)
            {
                assetMeta.CopyTo(metaDestination, true);
            }
            
            AssetDatabase.ImportAsset(destinationPath, ImportAssetOptions.ForceSynchronousImport);
        }

        /// <summary>
        /// Relative paths are resolved against the process's current directory. The root gets a
        /// trailing separator, so a project at "/work/Proj" does not accept
        /// "/work/ProjOther/a.png"; the comparison ignores case.
        /// </summary>
        private static bool IsInsideProjectFolder(string path)
        {
            var projectFolder = new DirectoryInfo(Application.dataPath).Parent;
            if (projectFolder == null || string.IsNullOrEmpty(path)) return false;

            var root = Path.GetFullPath(projectFolder.FullName)
                .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            var fullPath = Path.GetFullPath(path);
            return fullPath.StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Pushes the node to the server, then chooses the local updater from the returned node's
        /// type, lowercased, and hands it the node passed in; other types are only updated
        /// remotely.
        /// </summary>
        private static async void UpdateNode(Node node)
        {
            var updated = await node.UpdateNodeAsync();
           
            switch (updated.MetaData.DataType.ToLower())
            {
                case "course" :
                    LocalCourseNodeUpdater.UpdateNode(node);
                    break;
                case "course_template" :
                    LocalTemplateNodeUpdater.UpdateNode(node);
                    break;
            }
        }

        /// <summary>
        /// Recursively deletes the whole "CTemp" folder, including the "Import Package" work
        /// folder.
        /// </summary>
        private static void CleanupImportTempFiles()
        {
            var projectDataPath = Application.dataPath;
            var projectDataFolder = new DirectoryInfo(projectDataPath);
            
            if (projectDataFolder.Parent != null)
            {
                var tempFolder = projectDataFolder.Parent + "/CTemp";
                Directory.Delete(tempFolder, true);
            }
        }

        /// <summary>
        /// ReaderFactory detects the archive format from the stream. Each file entry is written
        /// under outputDir with its full relative path kept and existing files overwritten;
        /// directory entries are skipped, since writing files creates their folders.
        /// </summary>
        private static void ExtractTarGz(string filePath, string outputDir)
        {
            using (Stream stream = File.OpenRead(filePath))
            {
                using (IReader reader = ReaderFactory.Open(stream))
                {
                    while (reader.MoveToNextEntry())
                    {
                        if (!reader.Entry.IsDirectory)
                        {
                            Console.WriteLine(reader.Entry.Key);
                            reader.WriteEntryToDirectory(outputDir,
                                new ExtractionOptions()
                                {
                                    ExtractFullPath = true,
                                    Overwrite = true
                                });
                        }
                    }
                }
            }
        }

        #endregion
    }
}
