/*
 * Progress record for one step of a session: its position and name, objective and attachment
 * totals with completed counts, and duration.
 */
using Newtonsoft.Json;
using System;

namespace Caffeine.Runtime.Analytics
{
    [Serializable]
    public class Step
    {
        [JsonProperty("index")]
        public int Index { get; set; }

        [JsonProperty("stepName")]
        public string StepName { get; set; }

        [JsonProperty("objectives")]
        public int Objectives { get; set; }

        /// <summary>
        /// Completed counts are separate fields; nothing here keeps them within their totals.
        /// </summary>
        [JsonProperty("objectivesCompleted")]
        public int ObjectivesCompleted { get; set; }

        [JsonProperty("attachments")]
        public int Attachments { get; set; }

        [JsonProperty("attachmentsCompleted")]
        public int AttachmentsCompleted { get; set; }

        /// <summary>
        /// Stored as a long, with no unit fixed in this type.
        /// </summary>
        [JsonProperty("duration")]
        public long Duration { get; set; }
    }
}
