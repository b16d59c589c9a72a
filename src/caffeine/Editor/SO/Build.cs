/*
 * Builds one course node into a platform package from the Unity editor, and deletes that node's
 * built bundle files. Init (or SetNode) must run first, because it stores the node and sets the
 * package path. StartBuildForTarget then passes that path and node to BuildProcessor, which
 * handles the chosen platform. The cleaned node name is kept in a static field, so every Build
 * instance shares the last value set.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Caffeine.Editor.Analytics;
using Caffeine.Editor.Management;
using Caffeine.Editor.Nodes;
using Caffeine.Editor.Utilities;
using Caffeine.Editor.Windows;
using Caffeine.Runtime.Core.Models;
using UnityEditor;
using UnityEditor.PackageManager;
using UnityEditor.SceneManagement;
using UnityEngine;

namespace Caffeine.Editor.SO
{
    public class Build : BuildBase
    {

        [SerializeField, HideInInspector]
        public Runtime.Core.Models.Node _node = new Runtime.Core.Models.Node();

     
        [SerializeField, HideInInspector]
        private string _packagePath;
        [SerializeField, HideInInspector]
        private string _courseDirectoryPath = string.Empty;

        static string _sceneName;


        /// <summary>
        /// Read-only view of the Locked flag from BuildBase.
        /// </summary>
        public bool IsLocked { get { return Locked; } }

        /// <summary>
        /// Sets the package path to &lt;Assets folder&gt;&lt;work path without
        /// "Assets"&gt;/.temp/&lt;clean name&gt;.unitypackage.
        /// </summary>
        public void Init(ref Runtime.Core.Models.Node node)
        {
            _node = node;
            _courseDirectoryPath = CourseHelper.Instance.GetWorkPathForNode(_node);
            if (!string.IsNullOrEmpty(_courseDirectoryPath))
            {
                // Every "Assets" in the path is removed. For example, "Assets/Courses/X" becomes
                // "/Courses/X", so appending it to Application.dataPath (which ends in "Assets")
                // gives a full path.
                _courseDirectoryPath = _courseDirectoryPath.Replace("Assets", "");
            }

            DirectoryInfo dataPath = Directory.GetParent(Application.dataPath);
            // If the project's parent folder can't be found, _packagePath keeps its previous
            // value.
            if(dataPath != null && dataPath.Exists)
            {
                string[] filterCharacters = Path.GetInvalidFileNameChars().Select(c => c.ToString()).ToArray();
                // Removes each character that is not allowed in a file name on the current OS from
                // the node name. For example, "A/B" becomes "AB".
                _sceneName = filterCharacters.Aggregate(_node?.Name,  (current, stringCharacter) => current.Replace(stringCharacter, ""));
                 _packagePath = Application.dataPath + _courseDirectoryPath + "/.temp/" + _sceneName + ".unitypackage";

            }
        }

        public void SetNode(ref Runtime.Core.Models.Node node)
        {
            Init(ref node);
        }

        #region Cleanup

        public void Cleanup(System.Action onCompletion)
        {
            // Returns to the caller only after the files are deleted and the callback has run.
            string assetBundleDirectory = CourseHelper.Instance.GetWorkPathForNode(_node) ?? "";

            // Looks only in the top folder; subfolders are not searched.
            string[] files = Directory.GetFiles(assetBundleDirectory, "*.bundle");


            foreach (var file in files)
            {
                if (File.Exists(file)) File.Delete(file);
            }

            onCompletion?.Invoke();
        }

        #endregion

        void CancelBuilds()
        {
        }

        public async Task StartBuildForTarget(BuildTarget target, PublishPlatformCell cell, CancellationToken token)
        {
            // Checked once before the build starts; after that, the build call receives the token.
            token.ThrowIfCancellationRequested();
            // For any target not listed here, nothing is built and the task completes.
            switch (target)
            {
               case BuildTarget.StandaloneWindows64:
                    await BuildProcessor.BuildTargetWindows(_packagePath,_node, false, cell, token);
                    break;
                case BuildTarget.StandaloneOSX:
                    await BuildProcessor.BuildTargetMac(_packagePath, _node, false, cell, token);
                    break;
                case BuildTarget.iOS:
                      await BuildProcessor.BuildTargetIOS(_packagePath,_node, false, cell, token);
                    break;
                case BuildTarget.Android:
                   await BuildProcessor.BuildTargetAndroid(_packagePath,_node, false, cell, token);
                    break;
                case BuildTarget.VisionOS:
                    await BuildProcessor.BuildTargetVisionOS(_packagePath,_node, false, cell, token);
                    break;
            }
        }
    }
}
