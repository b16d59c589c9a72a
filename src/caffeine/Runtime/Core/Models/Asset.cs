/*
 * Describes a stored asset: id, key, name, byte length, owning node, version, timestamps and
 * metadata, with the metadata serialized through StringTypeJsonConverter. WriteLocalAssetAsync
 * saves the object next to the asset file.
 */
using System;
using System.Threading.Tasks;
using Caffeine.Runtime.Core.Utilities;
using Newtonsoft.Json;

namespace Caffeine.Runtime.Core.Models
{
    [Serializable]
    public class Asset
    {
        public DateTime CreatedAt;

        public int Id;

        public string Key;

        public long Length;

        [JsonConverter(typeof(StringTypeJsonConverter))]
        public AssetMetaData MetaData;

        public string Name;

        public int NodeId;

        public DateTime UpdatedAt;

        public int Version;

        public async Task WriteLocalAssetAsync(string path)
        {
            // The suffix must match Node.ReadLocalAssetAsync, which looks for path +
            // ".asset_data~" to read this object back.
            var filePath = path + ".asset_data~";
            await Serialize.WriteAsync(this, filePath);
        }
    }
}
