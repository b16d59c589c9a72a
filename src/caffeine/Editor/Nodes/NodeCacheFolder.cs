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
using UnityEngine;

namespace Caffeine.Editor.Nodes {
    /// <summary>
    /// The pattern of TemplatesNodeUpdater for one node type: an in-memory list kept in step with one
    /// "&lt;Id&gt;.node_data~" file per node under the organization's folder. Loads and syncs are
    /// serialized by a lock.
    /// </summary>
    internal class NodeCacheFolder {
        private readonly Func<string> _basePath;
        private readonly string _dataType;
        private readonly Func<List<Node>> _list;
        private readonly bool _folderPerNode;
        private readonly SemaphoreSlim _loadLock = new SemaphoreSlim(1, 1);

        /// <param name="basePath">folder holding one sub-folder per organization</param>
        /// <param name="dataType">the node data type kept, lower case</param>
        /// <param name="folderPerNode">true for the work folders, where a node's file lies in its own folder</param>
        public NodeCacheFolder(Func<string> basePath, string dataType, Func<List<Node>> list, bool folderPerNode = false) {
            _basePath = basePath;
            _dataType = dataType;
            _list = list;
            _folderPerNode = folderPerNode;
        }

        public string NodePath {
            get {
                string path = Path.Combine(_basePath(), Session.JwtClaims.OrganizationId.ToString());
                if (!Directory.Exists(path)) {
                    Directory.CreateDirectory(path);
                }
                return path;
            }
        }

        public string FilePathFor(Node node) => _folderPerNode
            ? Path.Combine(NodePath, node.Id.ToString(), node.Id + Utilities.Nodes.NODE_EXT)
            : Path.Combine(NodePath, node.Id + Utilities.Nodes.NODE_EXT);

        private string[] NodeFilePaths() => Directory.GetFiles(NodePath, "*" + Utilities.Nodes.NODE_EXT,
            _folderPerNode ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly);

        private bool Keeps(Node node) => node?.MetaData?.DataType != null && node.MetaData.DataType.ToLower() == _dataType &&
                                         node.OrganizationId == Session.JwtClaims?.OrganizationId;

        /// <summary>
        /// Loads the list from disk once the editor has a session and its config, as
        /// TemplatesNodeUpdater.Init does.
        /// </summary>
        public void LoadOnEditorStart() {
            if (!Session.Active || Application.isBatchMode) return;
            if (Config.IsInitialized) {
                _ = LoadAsync();
            }
            else {
                Config.OnInitializeFinished -= Load;
                Config.OnInitializeFinished += Load;
            }
        }

        private void Load() => _ = LoadAsync();

        public async Task LoadAsync() {
            await _loadLock.WaitAsync();
            try {
                if (!Session.Active || Session.JwtClaims?.OrganizationId == null) return;
                _list().Clear();
                foreach (string nodePath in NodeFilePaths()) {
                    try {
                        Node node = JsonConvert.DeserializeObject<Node>(await File.ReadAllTextAsync(nodePath));
                        if (node == null) {
                            File.Delete(nodePath);
                            continue;
                        }
                        UpdateNode(node);
                    }
                    catch (Exception e) {
                        Debug.Log("Error Loading Node: " + e.Message);
                    }
                }
            }
            finally {
                _loadLock.Release();
            }
        }

        /// <summary>
        /// Makes the list and the files match the remote nodes: files of nodes no longer listed are
        /// deleted, new and changed nodes are written.
        /// </summary>
        public async Task SyncAsync(List<Node> remoteNodes) {
            await _loadLock.WaitAsync();
            try {
                if (!Session.Active || Session.JwtClaims?.OrganizationId == null) return;
                foreach (Node node in _list().ToList().Where(n => remoteNodes.All(r => r.Id != n.Id))) {
                    DeleteNode(node);
                }
                foreach (Node remoteNode in remoteNodes) {
                    Node localNode = _list().FirstOrDefault(n => n.Id == remoteNode.Id);
                    if (localNode == null || !File.Exists(FilePathFor(remoteNode)) ||
                        JsonConvert.SerializeObject(localNode) != JsonConvert.SerializeObject(remoteNode)) {
                        await WriteNodeAsync(remoteNode);
                    }
                }
            }
            catch (Exception e) {
                Debug.Log("Error Updating Nodes: " + e.Message);
            }
            finally {
                _loadLock.Release();
            }
        }

        public void UpdateNode(Node node) {
            if (!Keeps(node)) return;
            int index = _list().FindIndex(n => n.Id == node.Id);
            if (index == -1) {
                _list().Add(node);
            }
            else {
                _list()[index] = node;
            }
        }

        public async Task WriteNodeAsync(Node node) {
            if (!Keeps(node)) return;
            try {
                string filePath = FilePathFor(node);
                Directory.CreateDirectory(Path.GetDirectoryName(filePath));
                await File.WriteAllTextAsync(filePath, JsonConvert.SerializeObject(node), new UTF8Encoding());
            }
            catch (Exception e) {
                Debug.Log("Node Update: " + e.Message);
            }
            UpdateNode(node);
        }

        public void DeleteNode(Node node) {
            if (node == null) return;
            try {
                string filePath = FilePathFor(node);
                if (File.Exists(filePath)) File.Delete(filePath);
            }
            catch (Exception e) {
                Debug.Log("Unable to delete node: " + e.Message);
            }
            _list().RemoveAll(n => n.Id == node.Id);
        }
    }
}
