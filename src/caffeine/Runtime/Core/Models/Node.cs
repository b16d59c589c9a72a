/*
 * Represents a content node as the service returns it and as it is stored on disk, with static
 * helpers to fetch nodes by metadata type, read an asset sidecar file and load a node from a JSON
 * file. GetNodeByMetaDataAsync builds on GetNodesByMetaDataAsync and returns the first match.
 * ReadLocalAssetAsync reads the sidecar that Asset.WriteLocalAssetAsync writes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Caffeine.Auth.Models;
using Caffeine.Runtime.Core.Utilities;
using Caffeine.Services;
using Caffeine.Services.Content.Requests;
using Newtonsoft.Json;
using UnityEngine;

namespace Caffeine.Runtime.Core.Models
{
    [Serializable]
    public class Node
    {
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public DateTime CreatedAt;

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public DateTime UpdatedAt;

        [HideInInspector] public uint Id;

        [HideInInspector]
        [JsonConverter(typeof(StringTypeJsonConverter))]
        public NodeMetaData MetaData;

        [HideInInspector] public string Name;

        [HideInInspector] public uint OrganizationId;

        // Optional properties
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public uint? AccessID;

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public uint? ParentId;

        public override string ToString()
        {
            // Returns an empty string instead of null when Name is unset.
            return Name ?? string.Empty;
        }

        public static async Task<List<Node>> GetNodesByMetaDataAsync(string dataType)
        {
            // Sends the metadata type with a None body type and returns the response Value as the
            // list of matching nodes.
            var request = new NodeByMetaDataTypeListRequest { MetaDataType = dataType };
            var response = await Adapter.ProcessRequestAsync<None, List<Node>>(request);
            return response.Value;
        }

        public static async Task<Node> GetNodeByMetaDataAsync(string dataType)
        {
            // Returns null without sending any request when dataType is null or empty, or when
            // Config.Config.URIs is null.
            if (string.IsNullOrEmpty(dataType) || Config.Config.URIs == null) return null;

            try
            {
                var getUserNodesResult = await GetNodesByMetaDataAsync(dataType);
                // An empty result is turned into an exception so it follows the same catch path as
                // a request failure. When there are several matches, only the first in list order
                // is returned.
                if (getUserNodesResult.Count == 0)
                {
                    throw new Exception("Node not found");
                }

                return getUserNodesResult.First();
            }
            catch (Exception e)
            {
                Debug.Log(e.Message);
                // The message is logged, then a new plain Exception is thrown with the same
                // message and inner exception, so callers do not see the original exception type.
                throw new Exception(e.Message, e.InnerException);
            }
        }

        public static async Task<Asset> ReadLocalAssetAsync(string path)
        {
            // The path argument is the asset's own path. A missing sidecar returns null rather
            // than throwing.
            var filePath = path + ".asset_data~";
            if (!File.Exists(filePath))
            {
                return null;
            }

            return await Serialize.ReadAsync<Asset>(filePath);
        }

        public static Node NodeAtPath(string nodePath)
        {
            // Any failure, whether a missing file or unreadable or invalid JSON, returns null
            // instead of throwing.
            try
            {
                StreamReader reader = new(nodePath);
                var json = reader.ReadToEnd();
                reader.Close();
                var node = JsonConvert.DeserializeObject<Node>(json);
                return node;
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
