using System.Collections.Generic;
using System.Threading.Tasks;
using Caffeine.Runtime.Core.Models;
using UnityEditor;
using UnityEngine;

namespace Caffeine.Editor.Nodes {
    /// <summary>
    /// Keeps Utilities.Nodes.CourseNodes and the "&lt;Id&gt;.node_data~" files of the organization's
    /// courses in step, as TemplatesNodeUpdater does for templates.
    /// </summary>
    public static class CourseNodeUpdater {
        private static readonly NodeCacheFolder Folder = new NodeCacheFolder(
            () => Application.persistentDataPath + "/Courses", "course", () => Utilities.Nodes.CourseNodes);

        public static string COURSES_NODE_PATH => Folder.NodePath;

        //Runs when Editor GUI Loaded
        [InitializeOnLoadMethod]
        public static void Init() => Folder.LoadOnEditorStart();

        public static Task UpdateCourseNodesAsync(List<Node> courses) => Folder.SyncAsync(courses);

        public static void UpdateNode(Node node) => Folder.UpdateNode(node);
    }
}
