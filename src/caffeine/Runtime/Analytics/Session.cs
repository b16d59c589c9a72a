/*
 * JSON body for one session upload, bundling metadata, captured data points and per-step results.
 * NodeID is the key the viewer cache uses to replace a stored session.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace Caffeine.Runtime.Analytics
{
    [Serializable]
    public class Session
    {
        [JsonProperty("nodeID")]
        public uint NodeID { get; set; }

        [JsonProperty("sessionData")]
        public MetaData SessionData { get; set; }

        [JsonProperty("analyticData")]
        public List<Datum> AnalyticData { get; set; }

        [JsonProperty("steps")]
        public List<Step> Steps { get; set; }
    }
}
