/*
 * Supplies editor textures: snapshot thumbnails for course, template and category nodes, and small
 * icons loaded from package image files with a white fallback. Snapshot lookups go through a cache
 * keyed by path. On a miss the fetch goes to ThumbnailUpdater, and the asking NodeCell is parked
 * in _pendingDownloads until OnDownloadCompleted caches the texture and passes it to the cell.
 * Icon getters cache their result in static fields, and GetWhiteTextureWithSize keeps one texture
 * for the last size asked for.
 */
using Caffeine.Editor.Nodes;
using Caffeine.Editor.Thumbnail;
using Caffeine.Editor.Windows.UI;
using Caffeine.Runtime.Caching;
using Caffeine.Runtime.Core.Models;
using Newtonsoft.Json;
using System.Collections.Concurrent;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace Caffeine.Editor.Utilities
{
    public static class TextureUtility
    {
        /// <summary>
        /// Each is filled lazily by its getter. It stays null when the image file couldn't be read,
        /// so the next call tries again.
        /// </summary>
        private static Texture _emptyCourseTexture = null;
        private static Texture _folderTexture = null;
        private static Texture _optionsTexture = null;
        private static Texture _whiteTexture = null;
        /// <summary>
        /// Size of _whiteTexture. Both start at zero, and asking for a different size replaces the
        /// texture.
        /// </summary>
        private static int _lastWidth = 0;
        private static int _lastHeight = 0;

        /// <summary>
        /// Keyed by the snapshot file path from TexturePathForNode. An entry whose texture was
        /// later destroyed compares equal to null under Unity's equality, and GetSnapshotForNode
        /// reloads such entries from disk.
        /// </summary>
        private static ConcurrentDictionary<string, Texture> _cachedTextures = new ConcurrentDictionary<string, Texture>();
        /// <summary>
        /// Maps a snapshot path to the cell waiting for it. A second request for the same path
        /// overwrites the earlier cell, so only the latest one gets notified.
        /// </summary>
        private static ConcurrentDictionary<string, NodeCell> _pendingDownloads = new ConcurrentDictionary<string, NodeCell>();

        /// <summary>
        /// Clears only the two dictionaries. The cached icon and white textures stay in their
        /// fields.
        /// </summary>
        public static void Destroy()
        {
            _cachedTextures.Clear();
            _pendingDownloads.Clear();
        }

        /// <summary>
        /// With synchronous loading, this is a problem, but with a URL downloaded asynchronously 
        /// it is going to return null at first (because loading snapshot image is going to take some time depending on the network)
        /// so it is passed as parameter to be set when the download completes
        /// </summary>
        /// <param name="nodeCell"></param>
        /// <returns></returns>
        public async static Task<Texture> GetSnapshotForNode(NodeCell nodeCell)
        {
            // Without a node there is no path to look up. Nodes without a data type are rejected
            // next, because TexturePathForNode switches on it.
            if (nodeCell?._node == null) return null;
            try
            {
                if (string.IsNullOrEmpty(nodeCell._node.MetaData.DataType))
                {
                    return null;
                }
                string path = TexturePathForNode(nodeCell._node);
                // An empty path means the data type is not one of the three snapshot kinds.
                if (string.IsNullOrEmpty(path)) return null;

                if (_cachedTextures.TryGetValue(path, out var texture))
                {
                    // A cached entry that reads as null is reloaded from its file at 256x256. If
                    // that load fails, control falls through to the download below. If the file is
                    // gone, the else branch returns the null entry without downloading.
                    if (texture == null && File.Exists(path))
                    {
                        try
                        {
                            Texture newLoadedTexture = GetPackageTextureFromAbsolutePathWithSize(path, 256, 256);
                            if (newLoadedTexture != null)
                            {
                                _cachedTextures[path] = newLoadedTexture;
                                return newLoadedTexture;
                            }
                        }
                        catch (System.Exception e)
                        {
                            Debug.Log("Exception Loading Texture: " + e.Message);
                        }
                    }
                    else
                    {
                        return texture;
                    }
                }
                // No existing thumbnail was found, download it via ThumbnailUpdater
                Texture snapshotTexture = await ThumbnailUpdater.GetSnapshotTextureForNode(nodeCell._node);
                if (snapshotTexture != null)
                {
                    return snapshotTexture;
                }
                else
                {
                    _pendingDownloads[path] = nodeCell;
                    return null;
                }

            }
            catch (System.Exception e)
            {
                // Any failure is logged and reported as null, the same as having no snapshot.
                Debug.Log("Texture Exception: " + e);
            }
            return null;

        }

        /// <summary>
        /// Caches the texture even when no cell is waiting for it, so later GetSnapshotForNode
        /// calls for the same path hit the cache.
        /// </summary>
        public static void OnDownloadCompleted(string texturePath, Texture texture, Node node)
        {
            if (string.IsNullOrEmpty(texturePath) || texture == null) return;
            // Add to our cache
            AddTextureToCacheForPath(texture, texturePath);

            if (_pendingDownloads.TryGetValue(texturePath, out var nodeCell))
            {
                // The cell is only notified when its current node id matches the downloaded
                // node's. The pending entry is removed in both cases.
                if (nodeCell._node.Id == node.Id)
                {
                    nodeCell.OnSnapshotDownload(texture);
                }
                _pendingDownloads.TryRemove(texturePath, out _);
            }
        }
        private static void AddTextureToCacheForPath(Texture texture, string filePath)
        {
            if (string.IsNullOrEmpty(filePath) || texture == null) return;
            _cachedTextures[filePath] = texture;
        }

        /// <summary>
        /// Example: a node with DataType "course" (upper-cased first) and Id 42 maps to
        /// Path.Combine(COURSES_NODE_PATH, "42.snapshot"). Any other type gives an empty string.
        /// </summary>
        private static string TexturePathForNode(Node node)
        {
            string folderPath;
            switch (node.MetaData.DataType.ToUpper())
            {
                case "COURSE":
                    folderPath = CourseNodeUpdater.COURSES_NODE_PATH;
                    break;
                case "COURSE_TEMPLATE":
                    folderPath = TemplatesNodeUpdater.TEMPLATES_NODE_PATH;
                    break;
                case "CATEGORY":
                    folderPath = CategoryNodeUpdater.CATEGORIES_NODE_PATH;
                    break;
                default:
                    folderPath = null;
                    break;
            }
            return folderPath == null ? string.Empty : Path.Combine(folderPath, $"{node.Id}.snapshot");
        }

        /// <summary>
        /// A 256x256 all-white texture is built first so callers still get a usable texture if the
        /// read throws. LoadImage then replaces its pixels and size with the decoded image. Only a
        /// texture whose file read succeeded is cached, so a failed read is retried on the next
        /// call.
        /// </summary>
        public static Texture GetPlaceHolderTexture()
        {
            if (_emptyCourseTexture != null) return _emptyCourseTexture;

            string texturePath = CourseHelper.Instance.GetCaffeinePackagePath() + "Resources/EditorAssets/Textures/node_cell_placeholder.png";
            
            Texture2D texture = new Texture2D(256, 256);
            var colors = texture.GetPixels();

            for (int i = 0; i < colors.Length; i++)
            {
                colors[i] = Color.white;
            }

            texture.SetPixels(colors);
            texture.Apply();

            try
            {
                byte[] fileData = File.ReadAllBytes(texturePath);
                texture.LoadImage(fileData);
                _emptyCourseTexture = texture;
                return _emptyCourseTexture;
            }
            catch (System.Exception)
            {
                _emptyCourseTexture = null;
                return texture;
            }
        }


        /// <summary>
        /// Same flow as GetPlaceHolderTexture, with a 32x32 white fallback and the folder icon
        /// file.
        /// </summary>
        public static Texture GetFolderTexture()
        {
            if (_folderTexture != null) return _folderTexture;

            string texturePath = CourseHelper.Instance.GetCaffeinePackagePath() + "Editor/Windows/CaffeineWindow/Textures/FolderIcon.png";

            Texture2D texture = new Texture2D(32, 32);
            var colors = texture.GetPixels();

            for (int i = 0; i < colors.Length; i++)
            {
                colors[i] = Color.white;
            }

            texture.SetPixels(colors);
            texture.Apply();

            try
            {
                byte[] fileData = File.ReadAllBytes(texturePath);
                texture.LoadImage(fileData);
                _folderTexture = texture;
                return _folderTexture;
            }
            catch (System.Exception)
            {
                _folderTexture = null;
                return texture;
            }
        }

        /// <summary>
        /// Same flow as GetPlaceHolderTexture, with a 32x32 white fallback and the menu-dots icon
        /// file.
        /// </summary>
        public static Texture GetOptionsTexture()
        {
            if (_optionsTexture != null) return _optionsTexture;

            string texturePath = CourseHelper.Instance.GetCaffeinePackagePath() + "Resources/EditorAssets/Textures/menu-dots.png";

            Texture2D texture = new Texture2D(32, 32);
            var colors = texture.GetPixels();

            for (int i = 0; i < colors.Length; i++)
            {
                colors[i] = Color.white;
            }

            texture.SetPixels(colors);
            texture.Apply();

            try
            {
                byte[] fileData = File.ReadAllBytes(texturePath);
                texture.LoadImage(fileData);
                _optionsTexture = texture;
                return _optionsTexture;
            }
            catch (System.Exception)
            {
                _optionsTexture = null;
                return texture;
            }
        }

        /// <summary>
        /// Example: a 32x32 icon with padding 4 and 2 becomes 40x36 and is cleared to transparent.
        /// The original is then copied at offset (4, 2) from the bottom-left, Unity's pixel origin.
        /// The original must be readable for GetPixels.
        /// </summary>
        public static Texture2D AddPaddingToIcon(Texture2D original, int paddingX, int paddingY)
        {
            int newWidth = original.width + (2 * paddingX);
            int newHeight = original.height + (2 * paddingY);

            Texture2D newTexture = new Texture2D(newWidth, newHeight);

            Color[] pixels = new Color[newWidth * newHeight];
            for (int i = 0; i < pixels.Length; i++)
            {
                pixels[i] = Color.clear;
            }

            newTexture.SetPixels(pixels);

            Color[] originalPixels = original.GetPixels();
            // Only the centre block is overwritten, so the clear fill remains as the margin.
            newTexture.SetPixels(paddingX, paddingY, original.width, original.height, originalPixels);

            newTexture.Apply();

            return newTexture;
        }

        /// <summary>
        /// filePath is relative to the package root. A missing or unreadable file gives a white
        /// texture of the requested size, never null. Nothing is cached, so each call allocates a
        /// new texture.
        /// </summary>
        public static Texture GetPackageTextureFromPathWithSize(string filePath, int width, int height)
        {
            Texture2D texture = new Texture2D(width, height);
            var colors = texture.GetPixels();

            for (int i = 0; i < colors.Length; i++)
            {
                colors[i] = Color.white;
            }

            texture.SetPixels(colors);
            texture.Apply();

            // The base package path is added in the editor
            string imagePath = CourseHelper.Instance.GetCaffeinePackagePath() + filePath;
            if (!File.Exists(imagePath))
            {
                return texture;
            }

            try
            {
                byte[] fileData = File.ReadAllBytes(imagePath);
                texture.LoadImage(fileData);
                return texture;
            }
            catch (System.Exception)
            {
                return texture;
            }
        }

        /// <summary>
        /// Returns null if file does not exist
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <returns></returns>
        public static Texture GetPackageTextureFromAbsolutePathWithSize(string filePath, int width, int height)
        {
            // Unlike the package-relative variant, this takes a full path and returns null when
            // the file is missing. GetSnapshotForNode relies on that null before it falls back to
            // a download.
            if (string.IsNullOrEmpty(filePath) || !File.Exists(filePath)) return null;

            Texture2D texture = new Texture2D(width, height);
            var colors = texture.GetPixels();

            for (int i = 0; i < colors.Length; i++)
            {
                colors[i] = Color.white;
            }

            texture.SetPixels(colors);
            texture.Apply();

            try
            {
                byte[] fileData = File.ReadAllBytes(filePath);
                texture.LoadImage(fileData);
                return texture;
            }
            catch (System.Exception)
            {
                return texture;
            }
        }

        /// <summary>
        /// Keeps one texture, for the most recent size only. Alternating 10x10, 20x20, 10x10 builds
        /// a new texture on every call. Because the size fields start at zero, a first call for 0x0
        /// lands in the else branch. That branch also rebuilds a cached texture that reads as null.
        /// </summary>
        public static Texture GetWhiteTextureWithSize(int width, int height)
        {
            if (_lastWidth != width || _lastHeight != height)
            {
                Texture2D texture = new Texture2D(width, height);
                var colors = texture.GetPixels();

                for (int i = 0; i < colors.Length; i++)
                {
                    colors[i] = Color.white;
                }

                texture.SetPixels(colors);
                texture.Apply();

                _lastWidth = width;
                _lastHeight = height;
                _whiteTexture = texture;
                return _whiteTexture;
            }
            else // return the cached texture
            {
                if (_whiteTexture != null)
                {
                    return _whiteTexture;
                }
                else
                {
                    Texture2D texture = new Texture2D(width, height);
                    var colors = texture.GetPixels();

                    for (int i = 0; i < colors.Length; i++)
                    {
                        colors[i] = Color.white;
                    }

                    texture.SetPixels(colors);
                    texture.Apply();

                    _lastWidth = width;
                    _lastHeight = height;
                    _whiteTexture = texture;
                    return _whiteTexture;
                }
            }
        }
    }
}
