using System;

namespace Caffeine.Runtime.Core.Models
{
    /// <summary>
    /// Per-asset metadata, stored inside Asset as a JSON string.
    /// </summary>
    [Serializable]
    public class AssetMetaData
    {
        /// <summary>
        ///     Known values include: BUNDLE, BUNDLE_ANDROID, BUNDLE_WEBGL, BUNDLE_WIN, IMAGE, JSON, OTHER
        /// </summary>
        public string DataType;

        /// <summary>
        ///     Used to determine if an asset has been altered.
        /// </summary>
        public string Checksum;

        /// <summary>
        ///     Whether this is a Caffeine generated local asset. Caffeine assets can have a type of OTHER.
        /// </summary>
        public bool Custom;
    }
}
