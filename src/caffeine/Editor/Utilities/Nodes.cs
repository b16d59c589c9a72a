/*
 * Keeps the editor's in-memory lists of organizations and nodes, plus the cache folder paths under
 * persistentDataPath. There are two sets of node lists. CourseNodes, TemplateNodes and
 * CategoryNodes are compared with the "Loaded" course and template lists, and nodes are matched by
 * Id to find updates, installed scenes and counterparts. The lookups search course lists before
 * template lists. Nodes are fetched and created by sending requests through Adapter and reading
 * response.Value. The list properties create their lists on first use, so they never return null.
 */
using System;
using System.Collections.Generic;
using System.IO.Compression;
using System.Linq;
using System.Net.Sockets;
using System.Threading.Tasks;
using Caffeine.Auth;
using Caffeine.Auth.Models;
using Caffeine.Editor.Analytics;
using Caffeine.Editor.Management;
using Caffeine.Editor.Models;
using Caffeine.Editor.Nodes;
using Caffeine.Runtime.Core;
using Caffeine.Runtime.Core.Models;
using Caffeine.Services;
using Caffeine.Services.Content;
using Caffeine.Services.Content.Requests;
using Newtonsoft.Json;
using UnityEditor;
using UnityEngine;
using Application = UnityEngine.Application;
using Debug = UnityEngine.Debug;

namespace Caffeine.Editor.Utilities
{
    public static class Nodes
    {
        public static string OrgPath;
        public static string CoursePath;
        public static string CategoryPath;
        public static string TemplatePath;
        public static string AnalyticPath;

        public const string TYPE_COURSE = "COURSE";
        public const string TYPE_TEMPLATE = "COURSE_TEMPLATE";
        public const string TYPE_CATEGORY = "CATEGORY";
        public const string TYPE_ASSET = "";


        public const string NODE_EXT = ".node_data~";
        public const string ORG_EXT = ".org_data~";

        /// <summary>
        /// Runs when the editor loads, so every path is set before the cache methods use it.
        /// </summary>
        [InitializeOnLoadMethod]
        public static void InitPaths() {
            OrgPath = Application.persistentDataPath + "/Orgs";
            CoursePath = Application.persistentDataPath + "/Courses";
            CategoryPath = Application.persistentDataPath + "/Categories";
            TemplatePath = Application.persistentDataPath + "/Templates";
            AnalyticPath = Application.persistentDataPath + "/Analytics";
        }

        public static List<Organization> Organizations
        {
            get { return _organizations ??= new List<Organization>(); }
        }

        public static List<Node> CourseNodes
        {
            get { return _courseNodes ??= new List<Node>(); }
        }

        public static List<Node> CategoryNodes
        {
            get { return _categoryNodes ??= new List<Node>(); }
        }

        public static List<Node> TemplateNodes
        {
            get { return _templateNodes ??= new List<Node>(); }
        }

        public static List<Node> LoadedCourseNodes
        {
            get { return _loadedCourseNodes ??= new List<Node>(); }
        }
        
        public static List<Node> LoadedTemplateNodes
        {
            get { return _loadedTemplateNodes ??= new List<Node>(); }
        }


        static List<Organization> _organizations;
        static List<Node> _courseNodes;
        static List<Node> _categoryNodes;
        static List<Node> _templateNodes;
        
        static List<Node> _loadedCourseNodes;
        static List<Node> _loadedTemplateNodes;


        /// <summary>
        /// Clears every list, including organizations, and removes the organizations stored on
        /// disk.
        /// </summary>
        public static void LoggedOut()
        {
            Organizations.Clear();
            CategoryNodes.Clear();
            CourseNodes.Clear();
            TemplateNodes.Clear();

            LoadedCourseNodes.Clear();
            LoadedTemplateNodes.Clear();

            OrganizationUpdater.ClearOrgsOnDisk();
        }

        /// <summary>
        /// Keeps Organizations, because only the node lists belong to the organization that was
        /// left.
        /// </summary>
        public static void OrganizationSwitched()
        {
            CategoryNodes.Clear();
            CourseNodes.Clear();
            TemplateNodes.Clear();

            LoadedCourseNodes.Clear();
            LoadedTemplateNodes.Clear();
        }

        /// <summary>
        /// Any exception, including one from the refresh, is logged by its message and not
        /// rethrown, so callers can't tell that it failed.
        /// </summary>
        public static async Task ClearCachedNodes(bool autoRefresh)
        {
            try
            {
                FileAndDirectoryUtilities.RemoveAllFilesAndDirectoriesInPath(OrgPath);
                FileAndDirectoryUtilities.RemoveAllFilesAndDirectoriesInPath(CategoryPath);
                FileAndDirectoryUtilities.RemoveAllFilesAndDirectoriesInPath(CoursePath);
                FileAndDirectoryUtilities.RemoveAllFilesAndDirectoriesInPath(TemplatePath);
                FileAndDirectoryUtilities.RemoveAllFilesAndDirectoriesInPath(AnalyticPath);

                if (autoRefresh)
                {
                    await NodesUpdater.Update(true);
                }
            }
            catch (Exception e)
            {
                Debug.Log("Exception In Clearing Of Cache: " + e.Message);
            }
        }

        /// <summary>
        /// Compares IDs with hyphens removed, so "ab-12" matches "ab12". Nodes with an empty
        /// IdString are skipped. A course match is returned before any template match.
        /// </summary>
        public static Node GetNodeWithGUID(string guid)
        {
            string strippedGuid = guid.Replace("-", "");
            
            Node courseNode = CourseNodes?.Where(node=> node!=null && !string.IsNullOrEmpty(node.MetaData.IdString)).FirstOrDefault(node => node.MetaData.IdString.Replace("-","") == strippedGuid);
            if (courseNode != null)
                return courseNode;

            Node templateNode = TemplateNodes?.Where(node=> node!=null && !string.IsNullOrEmpty(node.MetaData.IdString)).FirstOrDefault(node => node.MetaData.IdString.Replace("-","") == strippedGuid);
            return templateNode ?? null;
        }

        /// <summary>
        /// Matches by Id, not by reference. The Name check only works as an early return for a
        /// missing or unnamed node.
        /// </summary>
        public static Node GetLoadedNodeFrom(Node node)
        {
            if (node == null || string.IsNullOrEmpty(node.Name)) return null;
            var nodes = (LoadedCourseNodes ?? Enumerable.Empty<Node>())
                .Concat(LoadedTemplateNodes ?? Enumerable.Empty<Node>());

            return nodes.FirstOrDefault(n => n.Id == node.Id);
        }

        public static Node GetLoadedCourseNodeFrom(Node node)
        {
            if (node == null || string.IsNullOrEmpty(node.Name)) return null;
            Node resultNode = LoadedCourseNodes?.FirstOrDefault(n => n.Id == node.Id);
            return resultNode;
        }
        
        /// <summary>
        /// The reverse of GetLoadedNodeFrom: it finds the node in the course and template lists
        /// that has the same Id as the given node.
        /// </summary>
        public static Node GetNodeFromLoadedNode(Node node)
        {
            if (node == null || string.IsNullOrEmpty(node.Name)) return null;
            var nodes = (CourseNodes ?? Enumerable.Empty<Node>())
                    .Concat(TemplateNodes ?? Enumerable.Empty<Node>());

            return nodes.FirstOrDefault(n => n.Id == node.Id);
        }

        public static Node GetLoadedTemplateNodeFrom(Node node)
        {
            if (node == null || string.IsNullOrEmpty(node.Name)) return null;
            Node resultNode = LoadedTemplateNodes?.FirstOrDefault(n => n.Id == node.Id);
            return resultNode;
        }

        public static Node GetNodeFromScenePath(string scenePath)
        {
            if (string.IsNullOrEmpty(scenePath)) return null;
            // An asset path that can't be resolved gives an empty GUID, so the method returns
            // null. Otherwise, the GUID string is looked up by GetNodeWithGUID, which ignores
            // hyphens.
            GUID scenePathGUID = AssetDatabase.GUIDFromAssetPath(scenePath);
            if (scenePathGUID.Empty()) return null;

            string nodeGUID = scenePathGUID.ToString();
            return GetNodeWithGUID(nodeGUID);
        }

        public static async Task<Node> GetNodeAsync(uint nodeID)
        {
            var request = new NodeGetRequest { Id = nodeID };
            var response = await Adapter.ProcessRequestAsync<None, Node>(request);
            return response.Value;
        }

        /// <summary>
        /// Returns a new list with courses first, then templates, then categories. Changing the
        /// returned list does not change the cached lists.
        /// </summary>
        public static List<Node> CombinedNodes()
        {
            List<Node> combinedNodes = new List<Node>();
            if (CourseNodes != null && CourseNodes.Count >= 1)
            {
                combinedNodes.AddRange(CourseNodes);
            }

            if (TemplateNodes != null && TemplateNodes.Count >= 1)
            {
                combinedNodes.AddRange(TemplateNodes);
            }

            if (CategoryNodes != null && CategoryNodes.Count >= 1)
            {
                combinedNodes.AddRange(CategoryNodes);
            }

            return combinedNodes;
        }

        public static List<Node> CombinedLoadedNodes()
        {
            List<Node> combinedNodes = new List<Node>();
            if (LoadedCourseNodes != null && LoadedCourseNodes.Count >= 1)
            {
                combinedNodes.AddRange(LoadedCourseNodes);
            }

            if (LoadedTemplateNodes != null && LoadedTemplateNodes.Count >= 1)
            {
                combinedNodes.AddRange(LoadedTemplateNodes);
            }


            return combinedNodes;
        }

        /// <summary>
        /// Returns the newer node from CourseNodes, not the loaded copy. For example, a loaded
        /// LastExportOn of 5 against 8 in CourseNodes adds that node. Loaded nodes that have no
        /// match in CourseNodes are skipped.
        /// </summary>
        public static List<Node> CourseNodesWithUpdates()
        {
            List<Node> nodesWithNewCredits = new List<Node>();
            foreach (var node in LoadedCourseNodes)
            {
                Node latestNode = CourseNodes.FirstOrDefault(n => n.Id == node.Id);
                if (latestNode == null)
                    continue;

                if (node.MetaData.LastExportOn < latestNode.MetaData.LastExportOn)
                {
                    nodesWithNewCredits.Add(latestNode);
                }
            }

            return nodesWithNewCredits;
        }

        /// <summary>
        /// Returns the matching CourseNodes entries, not the loaded copies, for loaded courses
        /// whose scene CourseHelper reports as local.
        /// </summary>
        public static List<Node> CourseNodesInstalled()
        {
            List<Node> nodesInstalled = new List<Node>();
            foreach (var node in LoadedCourseNodes)
            {
                Node latestNode = CourseNodes.FirstOrDefault(n => n.Id == node.Id);
                if (latestNode == null)
                    continue;

                if (CourseHelper.Instance.IsSceneLocalForNode(latestNode))
                {
                    nodesInstalled.Add(latestNode);
                }
            }

            return nodesInstalled;
        }

        /// <summary>
        /// Works the same way as CourseNodesInstalled, but uses the template lists.
        /// </summary>
        public static List<Node> TemplateNodesInstalled()
        {
            List<Node> nodesInstalled = new List<Node>();
            foreach (var node in LoadedTemplateNodes)
            {
                Node latestNode = TemplateNodes.FirstOrDefault(n => n.Id == node.Id);
                if (latestNode == null)
                    continue;

                if (CourseHelper.Instance.IsSceneLocalForNode(latestNode))
                {
                    nodesInstalled.Add(latestNode);
                }
            }

            return nodesInstalled;
        }

        public static async Task<Node> CreateNewCategoryNode(string name, Node parentCategory)
        {
            if (string.IsNullOrEmpty(name)) return null;

            // With no parent, no ParentID is set on the new category.
            var categoryNode = parentCategory == null
                ? new CategoryNode {Name = name}
                : new CategoryNode {Name = name, ParentID = parentCategory.Id};

            var request = new CategoryCreateRequest { CategoryNode = categoryNode };
            var response = await Adapter.ProcessRequestAsync<CategoryNode, Node>(request);
            return response.Value;
        }

        public static async Task<Node> CreateNewCourseNode(string name, Node categoryNode, Node templateNode)
        {
            // A category is required and the template is optional, so a missing template just
            // leaves TemplateID unset.
            if (string.IsNullOrEmpty(name) || categoryNode == null) return null;

            var courseNode = templateNode == null
                ? new CourseNode {Name = name, ParentID = categoryNode.Id}
                : new CourseNode {Name = name, ParentID = categoryNode.Id, TemplateID = templateNode.Id};
            
            var request = new CourseCreateRequest { CourseNode = courseNode };
            var response = await Adapter.ProcessRequestAsync<CourseNode, Node>(request);
            return response.Value;
        }

        public static async Task<Node> CreateNewTemplateNode(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            TemplateNode templateNode = new TemplateNode {Name = name};
            
            // Unlike the other create methods, this one catches failures: it logs the message and
            // returns null.
            try
            {
                var request = new TemplateCreateRequest { TemplateNode = templateNode };
                var response = await Adapter.ProcessRequestAsync<TemplateNode, Node>(request);
                Node resultNode = response.Value;
                if (resultNode != null)
                {
                    // Only a node that was created is written as a loaded node before it is
                    // returned.
                    await resultNode.WriteLoadedNodeAsync();
                }
                return resultNode;
            }
            catch (Exception ex)
            {
                Debug.Log(ex.Message);
                return null;
            }
        }
    }
}
