/*
 * Serializable scene record sent to and returned by the heatmap scene API: identifiers, version,
 * file name and metadata.
 */
using System;

namespace Caffeine.Runtime.Heatmaps
{
    [Serializable]
    public class Scene
    {
        // ReSharper disable InconsistentNaming
        public string ID;
        public string SceneID;
        public string DisplayName;
        public string SceneVersion;
        public string FileName;
        public MetaData MetaData;
    }
}
