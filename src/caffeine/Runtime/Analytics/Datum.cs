/*
 * JSON shape of one captured value: its analytic, an untyped value serialized by its runtime type,
 * and its capture time.
 */
using Newtonsoft.Json;
using System;

namespace Caffeine.Runtime.Analytics
{
    [Serializable]
    public class Datum
    {
        [JsonProperty("analyticID")]
        public uint AnalyticID { get; set; }

        [JsonProperty("value")]
        public object Value { get; set; }

        [JsonProperty("capturedAt")]
        public DateTime CapturedAt { get; set; }
    }
}
