using System.Threading.Tasks;
using Caffeine.Runtime.Core.Models;
using UnityEditor;

namespace Caffeine.Editor.Nodes {
    /// <summary>
    /// The templates imported into this project: Utilities.Nodes.LoadedTemplateNodes and the node file
    /// kept in each template's work folder (CoursePaths.TEMPLATE_WORK_PATH, "&lt;Id&gt;/&lt;Id&gt;.node_data~").
    /// </summary>
    public static class LocalTemplateNodeUpdater {
        private static readonly NodeCacheFolder Folder = new NodeCacheFolder(
            () => "Assets/.Templates", "course_template", () => Utilities.Nodes.LoadedTemplateNodes, true);

        public static string TEMPLATES_NODE_PATH => Folder.NodePath;

        //Runs when Editor GUI Loaded: the imported ones are read back from their work folders
        [InitializeOnLoadMethod]
        public static void Init() => Folder.LoadOnEditorStart();

        public static void UpdateNode(Node node) => Folder.UpdateNode(node);

        public static Task WriteNodeLocally(Node node) => Folder.WriteNodeAsync(node);

        public static void DeleteNodeLocally(Node node) => Folder.DeleteNode(node);
    }
}
