/*
 * Parses the two WebRTC stats JSON strings into typed records for the stats event. Each string is
 * read as a JSON array of stats objects with DataContractJsonSerializer, and only the first
 * element is kept. WebRtcData pairs the two results with the app version under primary and
 * secondary.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.IO;

namespace caffeine
{
	[DataContract]
	public class WebRtcStats
	{
		/// <summary>
		/// No Name is given on these members, so the property names must match the JSON keys
		/// exactly. A missing key leaves the default of 0, false or null.
		/// </summary>
		[DataMember] public int audioInputLevel { get; set; }
		[DataMember] public long bytesSent { get; set; }
		[DataMember] public string caffeineReportType { get; set; }
		[DataMember] public long caffeineUnixTimestamp { get; set; }
		[DataMember] public int googActualEncBitrate { get; set; }
		[DataMember] public int googAvailableSendBandwidth { get; set; }
		[DataMember] public int googAvgEncodeMs { get; set; }
		[DataMember] public bool googCpuLimitedResolution { get; set; }
		[DataMember] public int googEncodeUsagePercent { get; set; }
		[DataMember] public int googFirsReceived { get; set; }
		[DataMember] public int googFrameHeightInput { get; set; }
		[DataMember] public int googFrameHeightSent { get; set; }
		[DataMember] public int googFrameRateInput { get; set; }
		[DataMember] public int googFrameRateSent { get; set; }
		[DataMember] public int googFrameWidthInput { get; set; }
		[DataMember] public int googFrameWidthSent { get; set; }
		[DataMember] public int googNacksReceived { get; set; }
		[DataMember] public int googRtt { get; set; }
		[DataMember] public int googTargetEncBitrate { get; set; }
		[DataMember] public int googTransmitBitrate { get; set; }
		[DataMember] public string mediaType { get; set; }
		[DataMember] public int packetsLost { get; set; }
		[DataMember] public int packetsSent { get; set; }
	}

	[DataContract]
	public class WebRtcData
	{
		[DataMember(Name = "version")]
		public string Version { get; set; }

		[DataMember(Name = "primary")]
		public WebRtcStats Primary { get; set; }

		[DataMember(Name = "secondary")]
		public WebRtcStats Secondary { get; set; }
		/// <summary>
		/// Both strings are parsed eagerly, so any parse failure surfaces from this constructor.
		/// </summary>
		public WebRtcData(string primaryJson, string secondaryJson)
		{
			this.Version = App.Version;
			Primary = _Deserialize(primaryJson);
			Secondary = _Deserialize(secondaryJson);
		}

		private static WebRtcStats _Deserialize(string json)
		{
			// UseSimpleDictionaryFormat affects only dictionary members. The list of WebRtcStats
			// is read as a plain JSON array.
			var serializer = new DataContractJsonSerializer(typeof(List<WebRtcStats>), new DataContractJsonSerializerSettings {
				UseSimpleDictionaryFormat = true
			});
			// Encoding.Unicode produces UTF-16 little-endian bytes, an encoding this serializer's
			// JSON reader recognizes. A null json string throws from GetBytes.
			var stream = new MemoryStream(Encoding.Unicode.GetBytes(json));

			var stats = (List<WebRtcStats>)serializer.ReadObject(stream);

			// Example: an array whose first object has packetsSent 10 returns that object, and
			// later elements are dropped. An empty array throws ArgumentOutOfRangeException, and
			// the JSON literal null leads to a NullReferenceException here.
			return stats[0];
		}
	}
}
