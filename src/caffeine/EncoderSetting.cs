/*
 * Data contracts for encoder settings exchanged as JSON: an encoder type string plus one nested
 * block giving video width, height, bitrate and framerate.
 */
using caffeine;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Windows;
using WsStatusCode = WebSocketSharp.CloseStatusCode;

namespace caffeine
{
	[DataContract]
	internal class VideoSetting
	{
		[DataMember(Name = "width")]
		public uint width { get; set; }

		[DataMember(Name = "height")]
		public uint height { get; set; }

		[DataMember(Name = "bitrate")]
		public uint bitrate { get; set; }

		[DataMember(Name = "framerate")]
		public uint framerate { get; set; }
	}

	[DataContract]
	internal class EncoderSetting
	{
		[DataMember(Name = "encoder_type")]
		public string encoderType { get; set; }

		/// <summary>
		/// If this key is absent from the input, the data contract serializer leaves the property
		/// null.
		/// </summary>
		[DataMember(Name = "encoder_setting")]
		public VideoSetting videoSettings { get; set; }
	}
}
