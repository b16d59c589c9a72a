/*
 * JSON payload describing a session's context: the course, the operating system and app, the
 * device and any VR hardware, graphics and processor details, a multiplayer flag, and start and
 * end times. Each property maps to a fixed camelCase key through JsonProperty, so renaming a C#
 * property leaves the wire format unchanged, but editing a key string changes it.
 */
using Newtonsoft.Json;
using System;

namespace Caffeine.Runtime.Analytics
{
    [Serializable]
    public class MetaData
    {
        [JsonProperty("courseID")]
        public string CourseID { get; set; }

        [JsonProperty("courseName")]
        public string CourseName { get; set; }

        /// <summary>
        /// StepCount is set on its own; nothing here keeps it in agreement with Session.Steps.
        /// </summary>
        [JsonProperty("stepCount")]
        public int StepCount { get; set; }

        [JsonProperty("os")]
        public string OS { get; set; }

        [JsonProperty("platform")]
        public string Platform { get; set; }

        [JsonProperty("appVersion")]
        public string AppVersion { get; set; }

        [JsonProperty("appEnvironment")]
        public string AppEnvironment { get; set; }

        [JsonProperty("deviceModel")]
        public string DeviceModel { get; set; }

        [JsonProperty("deviceType")]
        public string DeviceType { get; set; }

        [JsonProperty("vrDeviceModel")]
        public string VRDeviceModel { get; set; }

        [JsonProperty("vrDeviceName")]
        public string VRDeviceName { get; set; }

        /// <summary>
        /// VR presence is carried as a string, unlike IsMultiPlayer, which is a bool.
        /// </summary>
        [JsonProperty("vrDevicePresent")]
        public string VRDevicePresent { get; set; }

        [JsonProperty("vrDeviceTrackingOriginMode")]
        public string VRDeviceTrackingOriginMode { get; set; }

        [JsonProperty("vrDeviceTrackingSpaceType")]
        public string VRDeviceTrackingSpaceType { get; set; }

        [JsonProperty("vrDeviceRefreshRate")]
        public int VRDeviceRefreshRate { get; set; }

        [JsonProperty("graphicsCard")]
        public string GraphicsCard { get; set; }

        /// <summary>
        /// Memory sizes, counts and frequency are int, so they cannot hold values above
        /// int.MaxValue.
        /// </summary>
        [JsonProperty("graphicsCardMemorySize")]
        public int GraphicsCardMemorySize { get; set; }

        [JsonProperty("graphicsCardVendor")]
        public string GraphicsCardVendor { get; set; }

        [JsonProperty("processor")]
        public string Processor { get; set; }

        [JsonProperty("processorCount")]
        public int ProcessorCount { get; set; }

        [JsonProperty("processorFrequency")]
        public int ProcessorFrequency { get; set; }

        [JsonProperty("systemMemorySize")]
        public int SystemMemorySize { get; set; }

        [JsonProperty("isMultiPlayer")]
        public bool IsMultiPlayer { get; set; }

        /// <summary>
        /// Both times default to DateTime.MinValue if they are never set, and that value is
        /// serialized like any other date.
        /// </summary>
        [JsonProperty("startOn")]
        public DateTime StartOn { get; set; }

        [JsonProperty("endOn")]
        public DateTime EndOn { get; set; }
    }
}
