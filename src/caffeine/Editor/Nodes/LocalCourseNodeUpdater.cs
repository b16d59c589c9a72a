using System.Threading.Tasks;
using Caffeine.Runtime.Core.Models;
using UnityEditor;

namespace Caffeine.Editor.Nodes {
    /// <summary>
    /// The courses imported into this project: Utilities.Nodes.LoadedCourseNodes and the node file
    /// kept in each course's work folder (CoursePaths.COURSE_WORK_PATH, "&lt;Id&gt;/&lt;Id&gt;.node_data~").
    /// </summary>
    public static class LocalCourseNodeUpdater {
        private static readonly NodeCacheFolder Folder = new NodeCacheFolder(
            () => "Assets/.Courses", "course", () => Utilities.Nodes.LoadedCourseNodes, true);

        public static string COURSES_NODE_PATH => Folder.NodePath;

        //Runs when Editor GUI Loaded: the imported ones are read back from their work folders
        [InitializeOnLoadMethod]
        public static void Init() => Folder.LoadOnEditorStart();

        public static void UpdateNode(Node node) => Folder.UpdateNode(node);

        public static Task WriteNodeLocally(Node node) => Folder.WriteNodeAsync(node);

        public static void DeleteNodeLocally(Node node) => Folder.DeleteNode(node);
    }
}
