/*
 * Payload for creating a node. ParentID is left out of the JSON when null, and the metadata is
 * serialized through StringTypeJsonConverter.
 */
using System;
using Caffeine.Runtime.Core.Utilities;
using Newtonsoft.Json;

namespace Caffeine.Runtime.Core.Models
{
    [Serializable]
    public class NodeCreate
    {
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public int? ParentID;

        public string Name;

        [JsonConverter(typeof(StringTypeJsonConverter))]
        public NodeMetaData MetaData;
    }
}
