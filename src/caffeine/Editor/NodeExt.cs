using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Caffeine.Auth.Models;
using Caffeine.Editor.Helpers;
using Caffeine.Runtime.Core.Models;
using UnityEditor;
using UnityEngine;
using Caffeine.Runtime.Transfers;
using Caffeine.Services;
using Caffeine.Services.Content.Requests;
using Caffeine.Editor.Nodes;
using Caffeine.Editor.Utilities;
using Caffeine.Services.Content;
using Node = Caffeine.Runtime.Core.Models.Node;

namespace Caffeine.Editor
{
    public static class NodeExt
    {
        /// <summary>
        /// Attempts to replace the edited course or template in it's respective disk file
        ///
        /// Then serializing its metadata file so nested properties can be updated as well
        /// </summary>
        /// <param name="node"></param>
        public static async Task WriteLoadedNodeAsync(this Node node)
        {
            // Reads node.MetaData without a null check; only a null node or an empty data type
            // returns early.
            if (node == null || string.IsNullOrEmpty(node.MetaData.DataType))
            {
                return;
            }

            // The match ignores case, while GetWorkPathForNode matches only the exact upper-case
            // values.
            switch (node.MetaData.DataType.ToLower())
            {
                case "course":
                    await LocalCourseNodeUpdater.WriteNodeLocally(node);
                    break;
                case "course_template":
                    await LocalTemplateNodeUpdater.WriteNodeLocally(node);
                    break;
            }
        }

        /// <summary>
        /// Attempts to delete the edited course or template on disk for the node associated with it's respective updater.
        ///
        /// This wont affect the remotely stored node only the local file storage and other edited local files.
        /// </summary>
        /// <param name="node"></param>
        public static void DeleteLoadedNode(this Node node)
        {
            if (node == null || string.IsNullOrEmpty(node.MetaData.DataType)) return;

            switch (node.MetaData.DataType.ToLower())
            {
                case "course":
                    LocalCourseNodeUpdater.DeleteNodeLocally(node);
                    break;
                case "course_template":
                    LocalTemplateNodeUpdater.DeleteNodeLocally(node);
                    break;
            }
        }

        public static async Task UploadImageAssetForPathForType(this Node node, string filePath, string dataType)
        {
            if (node == null) return;
            var fileInfo = new FileInfo(filePath);
            if (!fileInfo.Exists)
            {
                return;
            }

            if (string.IsNullOrEmpty(dataType)) return;
            // Only these two exact upper-case types are uploaded; any other type is a silent
            // no-op.
            var validType = dataType == "SNAPSHOT" || dataType == "THUMBNAIL";

            if (!validType) return;
            var courseAssets = await node.GetNodeAssets();
            if (courseAssets == null) return;
            List<Asset> remoteAssets = courseAssets.FindAll(i => i.MetaData.DataType == dataType).ToList();
            Asset remoteAsset = null;
            //if thumbnails or snapshots are being manually submitted for upload during course edit, there should only be one of each
            //9-1-2021: seems like something else may have created thumbnails prior. so now we should also cull duplicates as well as
            //completely overriding old thumbnails
            if (remoteAssets.Count > 1)
            {
                // Keeps the most recently updated asset of this type and deletes the rest, leaving
                // at most one per type.
                var keepingAsset = remoteAssets[0];
                foreach (var asset in remoteAssets)
                {
                    if (keepingAsset == null)
                    {
                        keepingAsset = asset;
                        continue;
                    }
                
                    if (asset.UpdatedAt > keepingAsset.UpdatedAt)
                    {
                        keepingAsset = asset;
                    }
                }

                foreach (var asset in remoteAssets.Where(asset => asset != keepingAsset))
                {
                    await asset.DeleteAssetAsync();
                }
            
                remoteAsset = keepingAsset;
            }
            else if (remoteAssets.Count == 1)
            {
                remoteAsset = remoteAssets[0];
            }

            // When no asset of this type exists yet, one is created with the file length before
            // uploading.
            if (remoteAsset == null)
            {
                var metaData = new AssetMetaData {DataType = dataType};
                var assetCreate = new AssetCreate {NodeID = (int)node.Id, Name = (metaData.DataType ?? ""), Length = fileInfo.Length, MetaData = metaData};
                remoteAsset = await assetCreate.CreateAssetAsync();
            }
            else
            {
                remoteAsset.Length = fileInfo.Length;
            }

            var potentialUploadChecksum = Caffeine.Utilities.HashUtility.GetMD5ChecksumFromFilePath(filePath);
            // The upload is skipped when the stored MD5 matches the local file; an empty remote
            // checksum always uploads.
            if (!string.IsNullOrEmpty(remoteAsset.MetaData.Checksum))
            {
                if (remoteAsset.MetaData.Checksum == potentialUploadChecksum)
                {
                    return;
                }
            }

            // The checksum is set before uploading but saved remotely only after the upload
            // succeeds.
            remoteAsset.MetaData.Checksum = potentialUploadChecksum;
            try
            {
                var upload = new Upload(remoteAsset.Key, filePath);
                await upload.Start(t => { });
                await remoteAsset.UpdateAssetAsync();
            }
            catch (Exception ex)
            {
                Debug.Log(ex.Message);
                // The rethrow keeps the message and inner exception, but the original stack trace
                // is lost.
                throw new Exception(ex.Message, ex.InnerException);
            }
        }

        
        public static async Task<List<Asset>> GetNodeAssets(this Node node)
        {
            var request = new NodeAssetListRequest
            {
                Node = node
            };

            var response = await Adapter.ProcessRequestAsync<None, List<Asset>>(request);
            
            return response.Value;
        }

        public static async Task<Node> UpdateNodeAsync(this Node node)
        {
            var request = new NodeUpdateRequest {Node = node};
            var response = await Adapter.ProcessRequestAsync<Node, Node>(request);
            return response.Value;
        }

        /// <summary>
        /// Checks if the selected node is loaded in the scene and attempts to update its scene name with the remotely available one to keep things in sync.
        /// </summary>
        public static void UpdateLocalCourseSceneNameFromLatest(this Node node)
        {
            if (node?.MetaData == null || string.IsNullOrEmpty(node.Name)) return;
            // Deferred to the next editor update, so the check runs after the current call has
            // returned.
            EditorApplication.delayCall += () =>
            {
                Node remoteNode = null;
                // If DataType is null, ToUpper throws inside the deferred callback rather than in
                // this method.
                switch (node.MetaData?.DataType.ToUpper())
                {
                    case "COURSE":
                        var courseNodes = Utilities.Nodes.CourseNodes;
                        remoteNode = courseNodes?.FirstOrDefault(n => n?.Id == node.Id);
                        break;

                    case "COURSE_TEMPLATE":
                        var templateNodes = Utilities.Nodes.TemplateNodes;
                        remoteNode = templateNodes?.FirstOrDefault(n => n?.Id == node.Id);
                        break;
                }

                if (remoteNode == null) return;
                //if the latest remote node's current active scene (.unity) name does not match what local data says, we need to update to be the version specific and most recent remote node's
                //specified scene we are probably trying to load
                var sceneName = SceneUtility.SanitizePath(remoteNode.Name);
                var currentPath = CourseHelper.Instance.GetScenePathForNode(node);

                //if there is some discrepancy with if the currently loaded scene's GUID on disk doesnt match the scenename we get from remote data, rename the file on disk so it does.
                var needsFileRename = false;
                if (!string.IsNullOrEmpty(currentPath))
                {
                    var currentFilename = Path.GetFileNameWithoutExtension(currentPath);
                    needsFileRename = currentFilename != sceneName;
                }

                // Nothing is changed when the name, scene name and file name all already match.
                if (node.Name == remoteNode.Name && node.MetaData?.SceneName == remoteNode.MetaData?.SceneName && !needsFileRename) return;

                //sync the name and active scene loaded to the latest data
                node.Name = remoteNode.Name;
                if (node.MetaData != null) node.MetaData.SceneName = sceneName;
                // Not awaited, so the local write may still be running when the rename below
                // starts.
                node.WriteLoadedNodeAsync();

                if (!File.Exists(currentPath)) return;
                var fileName = Path.GetFileName(currentPath);
                if (string.IsNullOrEmpty(fileName)) return;
                var newPath = node?.MetaData?.SceneName + ".unity";
                // string.Replace changes every occurrence of the file name in the path, not only
                // the last segment.
                var destination = currentPath.Replace(fileName, newPath);

                SceneHelper.RenameSceneWithForNode(destination, node);
            };
        }
    }
}
