using System.IO;
using Caffeine.Editor.Utilities;
using Caffeine.Runtime.Core.Models;
using UnityEditor;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Caffeine.Editor
{
    [ExecuteInEditMode]
    public class CourseHelper : MonoBehaviour
    {
        #region Singleton

        /// <summary>
        /// Cached instance, set either from an existing scene object or from a hidden object
        /// created on demand.
        /// </summary>
        private static CourseHelper _instance;

        public static CourseHelper Instance
        {
            get
            {
                if (_instance != null) return _instance;
                var instance = FindObjectOfType<CourseHelper>();
                if (instance != null)
                {
                    _instance = instance;
                    return _instance;
                }

                // HideAndDontSave keeps the helper object out of the hierarchy and out of saved
                // scenes, so it never becomes part of a course scene.
                var go = new GameObject("CourseHelperMono");
                _instance = go.AddComponent<CourseHelper>();
                go.hideFlags = HideFlags.HideAndDontSave;
                return _instance;
            }
        }

        #endregion

        public string GetGUIDWithPath(string path)
        {
            if (string.IsNullOrEmpty(path)) return null;
            var guid = AssetDatabase.GUIDFromAssetPath(path);
            // An all-zero GUID means the path is not a known asset, so null is returned instead of
            // a zero string.
            return guid.Empty() ? null : guid.ToString();
        }

        public string HeatmapsPathForNode(Node node)
        {
            if (node == null || string.IsNullOrEmpty(node.Name)) return null;
            // Fills the [ORG] and [ID] placeholders, for example organisation 3 and node 42 give
            // "Assets/.Courses/3/42/.Heatmaps".
            var path = CoursePaths.COURSE_WORK_PATH.Replace("[ORG]", node.OrganizationId.ToString());
            path = path.Replace("[ID]", node.Id.ToString());
            path += CoursePaths.HEATMAPS_DIR;
            // Creates the folder whenever it is missing, so every call has a side effect on disk;
            // an existing folder is left as is.
            Directory.CreateDirectory(path);
            return path;
        }

        /// <summary>
        /// Checks if 'path' is a course.
        /// </summary>
        /// <returns>True if 'path' is a course.</returns>
        public bool IsScenePathACourse(string scenePath)
        {
            var guid = AssetDatabase.GUIDFromAssetPath(scenePath);
            if (guid.Empty()) return false;
            var node = Utilities.Nodes.GetNodeWithGUID(guid.ToString());
            return node != null;
        }

        public string GetScenePathForNode(Node node)
        {
            if (node?.MetaData == null) return null;
            // The metadata id is a dashed GUID; removing the dashes gives the 32-hex form
            // AssetDatabase uses.
            var guidString = node.MetaData.IdString.Replace("-", "");
            var path = AssetDatabase.GUIDToAssetPath(guidString);
            if (string.IsNullOrEmpty(path)) return null;
            var type = AssetDatabase.GetMainAssetTypeAtPath(path);
            // Returns null if the GUID points at an asset that is not a scene.
            return type == typeof(SceneAsset) ? path : null;
        }

        public bool IsSceneLocalForNode(Node node)
        {
            // Returns false when the node, its metadata or the metadata id is missing.
            if (node?.MetaData == null || string.IsNullOrEmpty(node.MetaData.IdString)) return false;
            var guidString = node?.MetaData?.IdString.Replace("-", "");
            var path = AssetDatabase.GUIDToAssetPath(guidString);
            // The asset database may still list a path whose file has been removed, so the file
            // itself is also checked.
            return !string.IsNullOrEmpty(path) && File.Exists(path);
        }

        /// <summary>
        /// Gets the path in caffeine's working 'cache' directory that contains the scene and assets referenced by the scene.
        /// Note that this does not retrieve the remote node's scene name (.unity) from Caffeine, or guarantee that the local assets are up to date.
        /// To be safe use `SceneUtility.ConfigureCourseSceneForNode` on the course node first.
        /// </summary>
        /// <returns>The local path if it exists, otherwise null.</returns>
        public string GetWorkPathForNode(Node node)
        {
            if (node?.MetaData == null) return null;
            var path = string.Empty;
            // Any other data type falls through and returns an empty string, not null.
            switch (node.MetaData.DataType)
            {
                case "COURSE":
                    path = string.Format("{0}/{1}", Nodes.LocalCourseNodeUpdater.COURSES_NODE_PATH, node.Id);
                    break;
                case "COURSE_TEMPLATE":
                    path = string.Format("{0}/{1}", Nodes.LocalTemplateNodeUpdater.TEMPLATES_NODE_PATH, node.Id);
                    break;
            }

            return path;
        }

        /// <summary>
        /// Gets the node for the active open scene in the editor.
        /// </summary>
        /// <returns>The node loaded in the active scene, otherwise null.</returns>
        public Node GetLoadedNode()
        {
            var scene = SceneManager.GetActiveScene();
            var isCourse = Instance.IsScenePathACourse(scene.path);
            if (!isCourse) return null;
            var guid = AssetDatabase.GUIDFromAssetPath(scene.path);
            return !guid.Empty() ? Utilities.Nodes.GetNodeWithGUID(guid.ToString()) : null;
        }

        public string GetCaffeinePackagePath()
        {
            var parentDirectory = Directory.GetParent(Application.dataPath);

            if (parentDirectory != null && parentDirectory.Exists)
            {
                var packageCachePath = string.Format("{0}/Library/PackageCache", parentDirectory);
                // Picks the first package-cache folder whose name starts with com.caffeine; if
                // there are several, which one comes first depends on the directory listing order.
                var caffeinePackageCache = Directory.GetDirectories(packageCachePath, "com.caffeine*");

                if (caffeinePackageCache.Length > 0)
                {
                    return caffeinePackageCache[0] + "/";
                }
                else
                {
                    var assetsDirectory = new DirectoryInfo(Application.dataPath);

                    if (assetsDirectory.Exists)
                    {
                        // When no cached package exists, it falls back to an embedded package
                        // folder under Packages, without checking that the folder exists.
                        return assetsDirectory.Parent?.FullName + "/Packages/caffeine/";
                    }
                }
            }

            return null;
        }
    }
}
