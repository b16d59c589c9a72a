using System.Collections.Generic;
using System.Threading.Tasks;
using Caffeine.Runtime.Core.Models;
using UnityEditor;
using UnityEngine;

namespace Caffeine.Editor.Nodes {
    /// <summary>
    /// Keeps Utilities.Nodes.CategoryNodes and the "&lt;Id&gt;.node_data~" files of the organization's
    /// categories in step, as TemplatesNodeUpdater does for templates.
    /// </summary>
    public static class CategoryNodeUpdater {
        private static readonly NodeCacheFolder Folder = new NodeCacheFolder(
            () => Application.persistentDataPath + "/Categories", "category", () => Utilities.Nodes.CategoryNodes);

        public static string CATEGORIES_NODE_PATH => Folder.NodePath;

        //Runs when Editor GUI Loaded
        [InitializeOnLoadMethod]
        public static void Init() => Folder.LoadOnEditorStart();

        public static Task UpdateCategoryNodesAsync(List<Node> categories) => Folder.SyncAsync(categories);

        public static Task WriteNode(Node node) => Folder.WriteNodeAsync(node);
    }
}
