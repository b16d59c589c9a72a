/*
 * Payload for creating an asset under a node, with a name, byte length and metadata; the metadata
 * is serialized through StringTypeJsonConverter. The empty constructor leaves every field at its
 * default so deserializers can fill them, and the other constructor sets all four.
 */
using System;
using Caffeine.Runtime.Core.Utilities;
using Newtonsoft.Json;

namespace Caffeine.Runtime.Core.Models
{
    [Serializable]
    public class AssetCreate
    {
        public int NodeID;

        public string Name;

        public long Length;

        [JsonConverter(typeof(StringTypeJsonConverter))]
        public AssetMetaData MetaData;

        public AssetCreate()
        {
        }

        public AssetCreate(int nodeID, string name, long length, AssetMetaData metaData)
        {
            NodeID = nodeID;
            Name = name;
            Length = length;
            MetaData = metaData;
        }
    }
}
