/*
 * Keeps local copies of node thumbnails current, storing each node's THUMBNAIL asset as its id
 * plus .snapshot in a directory chosen by the node's data type. GetSnapshotTextureForNode is the
 * entry point. It returns the local texture when the file's MD5 checksum matches the asset's, and
 * otherwise queues the node and returns null. A background loop drains the queue on the thread
 * pool, downloads each thumbnail, and passes the texture, or null, to
 * TextureUtility.OnDownloadCompleted. Image decoding is deferred to EditorApplication.delayCall,
 * so the texture calls run on the editor's main thread.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Caffeine.Editor.Nodes;
using Caffeine.Editor.Utilities;
using Caffeine.Runtime.Core.Models;
using Caffeine.Runtime.Transfers;
using Caffeine.Utilities;
using UnityEditor;
using UnityEngine;

namespace Caffeine.Editor.Thumbnail
{
    /// <summary>
    /// Helper for managing thumbnails
    /// </summary>
    public static class ThumbnailUpdater
    {   
        /// <summary>
        /// Four slots shared by the queue loop and DownloadAssetAsync. While a node is processed,
        /// the loop holds one slot and the download takes a second.
        /// </summary>
        private static readonly SemaphoreSlim _semaphoreSlim = new SemaphoreSlim(4, 4);
        /// <summary>
        /// Thread-safe queue: callers add nodes and the background loop removes them.
        /// </summary>
        private static readonly ConcurrentQueue<Node> _downloadQueue = new ConcurrentQueue<Node>();
        /// <summary>
        /// Set while a loop is running. An enqueue made while it is true relies on the running loop
        /// to pick the node up, and the loop clears it once the queue is empty.
        /// </summary>
        private static bool _isProcessingQueue = false;

        
        // Queue up a node that may have a snapshot asset needing download
        public static void QueuePotentialDownloadForNode(Node node)
        {
            // Nodes without a data type are dropped here, because DestinationPathForNode calls
            // ToUpper on it.
            if (node == null || string.IsNullOrEmpty(node.MetaData.DataType))
            {
                return;
            }
            
            // The same node can be queued more than once, and each entry is processed.
            _downloadQueue.Enqueue(node);
            if (_isProcessingQueue) return;
            
            _isProcessingQueue = true;
            Task.Run(ProcessQueueAsync);
        }

        // Iterate the download queue and grab thumbnails up to the max semaphore
        private static async Task ProcessQueueAsync()
        {
            // Each node is awaited before the next is dequeued, so the loop handles one node at a
            // time. A failure is logged and the loop moves on.
            while (_downloadQueue.TryDequeue(out var node))
            {
                await _semaphoreSlim.WaitAsync();
                try
                {
                    await ProcessNodeAsync(node);
                }
                catch (Exception ex)
                {
                    Debug.LogError($"Error processing node {node.Name}: {ex.Message}");
                }
                finally
                {
                    _semaphoreSlim.Release();
                }
            }
            
            _isProcessingQueue = false;
        }
        
        // For this Node check and fetch newer thumbnails from API if available
        private static async Task ProcessNodeAsync(Node node)
        {
            // Unsupported data types give no path and are skipped before any server call.
            var destinationPath = DestinationPathForNode(node);
            if (string.IsNullOrEmpty(destinationPath)) return;

            var snapshotAsset = await GetSnapshotAssetForNode(node);
            if (snapshotAsset == null) return;

            // The callback runs even when the download failed and the texture is null.
            var snapshotTexture = await DownloadAssetAsync(snapshotAsset, destinationPath);
            TextureUtility.OnDownloadCompleted(destinationPath, snapshotTexture, node);
        }
        
        // Logic to decide if a new thumbnail needs downloaded
        public static async Task<Texture> GetSnapshotTextureForNode(Node node)
        {
            try
            {
                if (node == null) return null;
                
                // True means the local copy is missing or stale. Only false leads to loading the
                // file from disk.
                var useLocalTexture = await ShouldDownloadNewSnapshot(node);
                if(!useLocalTexture)
                {
                    var filePath = DestinationPathForNode(node);
                    return await LoadTextureFromFile(filePath);
                }
                
                QueuePotentialDownloadForNode(node);
                
                return null;    
            }
            catch (Exception e)
            {
                Debug.Log("GetSnapshotTextureForNode: " + e.Message);
            }

            return null;
        }
        
        // Compare the asset checksum to the file checksum found on disk
        private static async Task<bool> ShouldDownloadNewSnapshot(Node node)
        {
            var destinationPath = DestinationPathForNode(node);
            
            if (!File.Exists(destinationPath))
            {
                return true;
            }
                            
            var snapshotAsset = await GetSnapshotAssetForNode(node);
            if (snapshotAsset == null) return true;
                
            var currentChecksum = HashUtility.GetMD5ChecksumFromFilePath(destinationPath);
            return currentChecksum != snapshotAsset.MetaData.Checksum;
        }
        
        // Lookup the Nodes assets for a THUMBNAIL type
        private static async Task<Asset> GetSnapshotAssetForNode(Node node)
        {
            // Gives the first asset whose metadata data type is THUMBNAIL. Returns null when the
            // node or its asset list is missing or when no asset matches.
            if (node == null) return null;
            
            var nodeAssets = await node.GetNodeAssets();
            return nodeAssets?.FirstOrDefault(asset => asset.MetaData?.DataType == "THUMBNAIL");
        }

        // Calculate the directory where the thumbnail should live based on node MetaData node type
        private static string DestinationPathForNode(Node node)
        {
            // Maps the data type to a directory, ignoring case, and creates that directory. For
            // example, type course with id 42 gives COURSES_NODE_PATH/42.snapshot. Other types
            // return null. DataType must be non-null.
            string destinationPath = string.Empty;
            string nodeType = node.MetaData.DataType.ToUpper();
            
            switch (nodeType)
            {
                case "COURSE":
                    destinationPath = CourseNodeUpdater.COURSES_NODE_PATH;
                    break;
                case "COURSE_TEMPLATE":
                    destinationPath = TemplatesNodeUpdater.TEMPLATES_NODE_PATH;
                    break;
                case "CATEGORY":
                    destinationPath = CategoryNodeUpdater.CATEGORIES_NODE_PATH;
                    break;
                default:
                    return null;
            }

            if (!string.IsNullOrEmpty(destinationPath))
            {
                // Creates the folder, with any missing parents, before a path inside it is
                // returned.
                Directory.CreateDirectory(destinationPath);
            }
            
            return Path.Combine(destinationPath, $"{node.Id}.snapshot");
        }

        // For a given Asset and local file path download the asset to disk and checksum the result
        private static async Task<Texture> DownloadAssetAsync(Asset nodeAsset, string filePath)
        {
            // Replaces the local file with the asset, downloaded through a presigned URL, and
            // returns it as a texture. Exceptions are swallowed and give null.
            if (nodeAsset == null) return null;
            
            var downloaded = false;
            try
            {
                await _semaphoreSlim.WaitAsync();
                
                if (File.Exists(filePath))
                {
                    // The old file is removed first, so a failed download leaves no file and the
                    // next check asks for a download again.
                    File.Delete(filePath);
                }
                
                var presignDetails = await Runtime.Transfers.API.GetPresignedDownload(nodeAsset.Key);
                var download = new Download(presignDetails.url, filePath);
                await download.Start(_ => {});
                // Only a completed download allows the checksum sync in the finally block.
                downloaded = download.IsComplete;
                return await LoadTextureFromFile(filePath);
            }
            catch (Exception)
            {
            }
            finally
            {
                try
                {
                    // After a completed download: when the file on disk differs from the
                    // recorded checksum, the server metadata is changed to match the file.
                    if (downloaded && File.Exists(filePath))
                    {
                        var currentChecksum = HashUtility.GetMD5ChecksumFromFilePath(filePath);
                        if (!string.IsNullOrEmpty(currentChecksum) && currentChecksum != nodeAsset.MetaData.Checksum)
                        {
                            nodeAsset.MetaData.Checksum = currentChecksum;
                            await nodeAsset.UpdateAssetAsync();
                        }
                    }
                }
                finally
                {
                    // Released in an inner finally, so the slot is freed even when the checksum
                    // update throws.
                    _semaphoreSlim.Release();
                }
            }

            return null;
        }

        // Create a Texture from a given path
        private static Task<Texture2D> LoadTextureFromFile(string filePath)
        {
            // Runs the read and decode on the editor's main thread through delayCall, so the task
            // completes only when the editor processes that callback. LoadImage resizes the 2x2
            // placeholder. A missing file or a failed decode gives null.
            var tcs = new TaskCompletionSource<Texture2D>();
            EditorApplication.delayCall += () =>
            {
                if (!File.Exists(filePath))
                {
                    tcs.SetResult(null);
                    return;
                }
                
                var imageData = File.ReadAllBytes(filePath);
                var texture = new Texture2D(2, 2);
                var result = texture.LoadImage(imageData) ? texture : null;
                tcs.SetResult(result);
            };
            return tcs.Task;
        }
    }
}
