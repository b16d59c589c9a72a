/*
 * Keeps Utilities.Nodes.TemplateNodes in step with one JSON file per template node in an
 * organization-specific folder under persistentDataPath. On editor load, Init starts
 * LoadTemplateNodes, either at once or after Config finishes initializing. LoadTemplateNodes
 * rebuilds the list from the files. UpdateTemplateNodesAsync reconciles the files with a remote
 * list. Both hold _loadLock for their whole run, so a load and a sync never overlap.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Caffeine.Auth.Tools;
using Caffeine.Editor.Utilities;
using Caffeine.Runtime.Core.Config;
using Caffeine.Runtime.Core.Models;
using Newtonsoft.Json;
using UnityEditor;
using UnityEngine;

namespace Caffeine.Editor.Nodes {
    public static class TemplatesNodeUpdater {
        /// <summary>
        /// Set in Init; TEMPLATES_NODE_PATH can't build a path before then.
        /// </summary>
        private static string DataPath;
        /// <summary>
        /// Lets one load or update run at a time; every path through those methods releases it.
        /// </summary>
        private static readonly SemaphoreSlim _loadLock = new SemaphoreSlim(1, 1);

        public static string TEMPLATES_NODE_PATH {
            get {
                // For example, a persistentDataPath of "/p" and organization 42 give
                // "/p/Templates/42". The folder is created on first access, so callers can list or
                // write files without checking.
                string tempPath = Path.Combine(DataPath, "Templates", Session.JwtClaims.OrganizationId.ToString());
                if (!Directory.Exists(tempPath)) {
                    Directory.CreateDirectory(tempPath);
                }

                return tempPath;
            }
        }

        private static string _templatesNodePath;

        //Runs when Editor GUI Loaded
        [InitializeOnLoadMethod]
        public static void Init() {
            DataPath = Application.persistentDataPath;

            // With no active session or in batch mode, nothing loads and no handler is hooked.
            if (!Session.Active || Application.isBatchMode) return;

            if (Config.IsInitialized) {
                if (Session.Active) {
                    Initialize();
                }
            }

            else {
                // Removing the handler before adding it keeps repeated Init calls from subscribing
                // it twice.
                Config.OnInitializeFinished -= Initialize;
                Config.OnInitializeFinished += Initialize;
            }
        }

        private static void Initialize() {
            LoadTemplateNodes();
        }

        private static async Task LoadTemplateNodes() {
            await _loadLock.WaitAsync();
            // Checked before TEMPLATES_NODE_PATH is read, because that property dereferences
            // JwtClaims.
            if (Session.Active && Session.JwtClaims?.OrganizationId != null) {
                try {
                    // Cleared first so that after the reload the list holds only nodes read from
                    // the current files.
                    Utilities.Nodes.TemplateNodes.Clear();

                    string[] nodePaths = GetTemplateNodePaths();
                    // Every file is read and parsed concurrently. A failure in one file is logged
                    // and does not stop the others.
                    IEnumerable<Task> tasks = nodePaths.Select(async nodePath => {
                        try {
                            if (File.Exists(nodePath)) {
                                await using FileStream readStream = FileStreamUtil.GetReadStream(nodePath, 1000);
                                using StreamReader reader = new StreamReader(readStream);
                                string jsonString = await reader.ReadToEndAsync();

                                Node node = JsonConvert.DeserializeObject<Node>(jsonString);
                                reader.Dispose();

                                // Empty or "null" JSON deserializes to null. The file is deleted
                                // so it isn't read again, and a failed delete is ignored.
                                if (node == null) {
                                    try {
                                        File.Delete(nodePath);
                                    }
                                    catch { }
                                    return;
                                }

                                UpdateNode(node);
                            }
                        }
                        catch (Exception e) {
                            Debug.Log("Error Loading Template: " + e.Message);
                        }
                    });

                    await Task.WhenAll(tasks);
                }
                catch (Exception moreException) {
                    Debug.Log("Error Loading Templates: " + moreException.Message);
                }
                finally {
                    _loadLock.Release();
                }
            }
            else {
                _loadLock.Release();
            }
        }

        /// <summary>
        /// Works in two phases. First it deletes local files for cached nodes missing from
        /// templates. Then it writes every remote node that is new or has changed. The deletes
        /// finish before any write starts.
        /// </summary>
        public static async Task UpdateTemplateNodesAsync(List<Node> templates) {
            await _loadLock.WaitAsync();
            if (Session.Active && Session.JwtClaims?.OrganizationId != null) {
                try {
                    Func<string, Task> deleteTask = (nodePath) => {
                        // The node comes from the in-memory list, not from the file, so a file
                        // with no cached node is kept.
                        Node node = NodeAtPath(nodePath);
                        if (node == null) return Task.CompletedTask;

                        bool exists = false;

                        // This sets exists when any remote node shares the cached node's Id.
                        foreach (var n in templates.Where(n => node.Id == n.Id)) {
                            exists = true;
                        }

                        if (exists) return Task.CompletedTask;

                        try {
                            File.Delete(nodePath);
                        }
                        catch (Exception e) {
                            Debug.Log("Unable to delete node: " + e.Message);

                        }

                        // The cached entry is dropped even when deleting the file failed.
                        int index = Utilities.Nodes.TemplateNodes.FindIndex((n) => n.Id == node.Id);

                        if (index != -1) {
                            Utilities.Nodes.TemplateNodes.RemoveAt(index);
                        }

                        return Task.CompletedTask;
                    };

                    string[] nodePaths = GetTemplateNodePaths();
                    IEnumerable<Task> tasks = nodePaths.Select(deleteTask);
                    await Task.WhenAll(tasks);

                    IEnumerable<Task> updateTasks = templates.Select(async remoteNode => {
                        try {
                            // For example, a remote Id of 7 maps to "7.node_data~" in the
                            // organization folder.
                            string repPath = Path.Combine(TEMPLATES_NODE_PATH, remoteNode.Id + ".node_data~");

                            Node localNode = NodeAtPath(repPath);

                            if (localNode == null) {
                                await WriteNodeAtPath(remoteNode, repPath);
                                return;
                            }

                            // Comparing the serialized text rewrites a file only when the cached
                            // node differs from the remote one.
                            string localNodeText = JsonConvert.SerializeObject(localNode);
                            string remoteNodeText = JsonConvert.SerializeObject(remoteNode);

                            // If either side serializes to nothing, the file is rewritten rather
                            // than compared.
                            if (string.IsNullOrEmpty(localNodeText) || string.IsNullOrEmpty(remoteNodeText)) {
                                await WriteNodeAtPath(remoteNode, repPath);
                                return;
                            }

                            if (!localNodeText.Equals(remoteNodeText)) {
                                await WriteNodeAtPath(remoteNode, repPath);
                            }
                        }
                        catch (Exception e) {
                            Debug.Log("Error Updating Template: " + e.Message);
                        }
                    });

                    await Task.WhenAll(updateTasks);
                }
                catch (Exception e) {
                    Debug.Log("Error Updating Templates: " + e.Message);
                }
                finally {
                    _loadLock.Release();
                }
            }
            else {
                _loadLock.Release();
            }
        }

        /// <summary>
        /// Returns only this organization's node files, matched by the ".node_data~" suffix.
        /// </summary>
        private static string[] GetTemplateNodePaths() {
            return Directory.GetFiles(TEMPLATES_NODE_PATH, "*.node_data~");
        }

        /// <summary>
        /// Ignores nodes that are null, that aren't of the "course_template" data type
        /// (case-insensitive), or that belong to another organization. Otherwise it replaces the
        /// cached entry with the same Id or appends a new one.
        /// </summary>
        public static void UpdateNode(Node node) {
            if (node == null || node.MetaData.DataType.ToLower() != "course_template" ||
                node.OrganizationId != Session.JwtClaims?.OrganizationId) return;

            int index = Utilities.Nodes.TemplateNodes.FindIndex((n) => n.Id == node.Id);

            if (index == -1) {
                Utilities.Nodes.TemplateNodes.Add(node);
            }
            else {
                Utilities.Nodes.TemplateNodes[index] = node;
            }
        }

        /// <summary>
        /// Returns null when the file doesn't exist. Otherwise it looks up a cached node whose
        /// "&lt;Id&gt;.node_data~" equals the file name; the file's contents are never read.
        /// </summary>
        private static Node NodeAtPath(string nodePath) {
            FileInfo nodeFileInfo = new FileInfo(nodePath);

            if (!nodeFileInfo.Exists) return null;

            return Utilities.Nodes.TemplateNodes.FirstOrDefault(n => (n.Id.ToString() + ".node_data~") == nodeFileInfo.Name);
        }

        private static async Task WriteNodeAtPath(Node node, string filePath) {
            try {
                // Applies the same filter as UpdateNode, so a rejected node is neither written nor
                // cached.
                if (node == null || string.IsNullOrEmpty(filePath) || 
                    node.MetaData.DataType.ToLower() != "course_template" || 
                    node.OrganizationId != Session.JwtClaims?.OrganizationId) {
                    return;
                }

                // Deleting the existing file first means the new JSON doesn't keep leftover bytes
                // from a longer old file.
                if (File.Exists(filePath)) {
                    File.Delete(filePath);
                }

                await using FileStream writeStream = FileStreamUtil.GetWriteStream(filePath, 1000);
                UTF8Encoding encoding = new UTF8Encoding();

                string jsonString = JsonConvert.SerializeObject(node);
                byte[] data = encoding.GetBytes(jsonString);

                await writeStream.WriteAsync(data, 0, data.Length);
            }
            catch (Exception e) {
                Debug.Log("Node Update: " + e.Message);
            }

            // Runs even after a caught write error, so the cache can hold a node whose file wasn't
            // written.
            UpdateNode(node);
        }
    }
}
