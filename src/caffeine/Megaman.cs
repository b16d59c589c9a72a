/*
 * Builds analytics events and posts them fire-and-forget as JSON to the events endpoint. Each
 * broadcaster-issue method starts from a dictionary holding the app version and an issue name,
 * adds its own keys, and wraps the result in a MegamanEvent of type broadcaster_issue. WebRtcStats
 * instead wraps two raw stats JSON strings in a WebRtcEvent. Both kinds go through a _SendAsync
 * overload. That overload uses an authorized client when a user is set and a plain JSON client
 * otherwise, and it logs failures rather than throwing them.
 */
using System.Collections.Generic;
using System.Net.Http;
using System.Runtime.Serialization;
using caffeine.Properties;

namespace caffeine
{
	[DataContract]
	public class WebRtcEvent
	{
		[DataMember(Name = "event_type")]
		public string EventType { get; set; }

		[DataMember(Name = "event_source")]
		public string EventSource { get; set; }

		[DataMember(Name = "environment")]
		public string Environment { get; set; }

		[DataMember(Name = "data")]
		public WebRtcData Data { get; set; }

		/// <summary>
		/// Type, source and environment are fixed. WebRtcData parses the stats strings right away,
		/// so malformed JSON throws from this constructor to the caller of Megaman.WebRtcStats,
		/// outside any send error handling.
		/// </summary>
		public WebRtcEvent(string primaryJson, string secondaryJson)
		{
			this.EventType = "webrtc_stats";
			this.EventSource = "obrerex";
			this.Environment = "release";
			this.Data = new WebRtcData(primaryJson, secondaryJson);
		}
	}

	[DataContract]
	public class MegamanEvent
	{
		[DataMember(Name = "event_type")]
		public string EventType { get; set; }

		[DataMember(Name = "event_source")]
		public string EventSource { get; set; }

		[DataMember(Name = "environment")]
		public string Environment { get; set; }

		[DataMember(Name = "data")]
		public Dictionary<string, string> Data { get; set; }
		
		/// <summary>
		/// The dictionary is stored as the given reference, so later changes by the caller show up
		/// in what gets serialized.
		/// </summary>
		public MegamanEvent(string eventType, Dictionary<string, string> data)
		{
			EventType = eventType;
			EventSource = "obrerex";
			this.Environment = "release";
			Data = data;
		}
	}

	static class Megaman
	{
		/// <summary>
		/// Example: a failure yields data {version, issue = camera_image_preview, camera =
		/// cameraName, exception = exception}.
		/// </summary>
		public static void CameraPreviewImageCreationFailed(string cameraName, string exception)
		{
			var data = _BroadcasterIssueDict("camera_image_preview");
			data["camera"] = cameraName;
			data["exception"] = exception;
			_BroadcasterIssue(data);
		}

		public static void UnsupportedAspectRatio(string gameName)
		{
			var data = _BroadcasterIssueDict("unsupported_aspect_ratio");
			data["game_name"] = gameName;
			_BroadcasterIssue(data);
		}

		public static void CdnConnectionFailed()
		{
			_BroadcasterIssue(_BroadcasterIssueDict("cdn_connection_failed"));
		}

		public static void CdnOutOfCapacity()
		{
			_BroadcasterIssue(_BroadcasterIssueDict("cdn_out_of_capacity"));
		}

		public static void CdnConnectionLost()
		{
			_BroadcasterIssue(_BroadcasterIssueDict("cdn_connection_lost"));
		}

		public static void JanusSlowLink()
		{
			_BroadcasterIssue(_BroadcasterIssueDict("janus_slow_link"));
		}

		public static void TakeOfflineFailed()
		{
			_BroadcasterIssue(_BroadcasterIssueDict("take_offline_failed"));
		}

		public static void RealtimeConnectionFailed(string service)
		{
			var data = _BroadcasterIssueDict("realtime_connection_failed");
			data["service"] = service;
			_BroadcasterIssue(data);
		}

		public static void RealtimeConnectionLost(string service)
		{
			var data = _BroadcasterIssueDict("realtime_connection_lost");
			data["service"] = service;
			_BroadcasterIssue(data);
		}

		public static void RealtimeAuthFailed(string service)
		{
			var data = _BroadcasterIssueDict("realtime_auth_failed");
			data["service"] = service;
			_BroadcasterIssue(data);
		}

		/// <summary>
		/// All issues share the event type broadcaster_issue and are told apart only by the issue
		/// key in the data.
		/// </summary>
		private static void _BroadcasterIssue(Dictionary<string, string> data)
		{
			_SendAsync(new MegamanEvent("broadcaster_issue", data));
		}

		public static void WebRtcStats(string primaryStatsJson, string secondaryStatsJson)
		{
			_SendAsync(new WebRtcEvent(primaryStatsJson, secondaryStatsJson));
		}

		/// <summary>
		/// Null, empty or whitespace-only values are skipped, so the key stays absent instead of
		/// being sent blank.
		/// </summary>
		private static void _AddNonemptyString(Dictionary<string, string> data, string key, string value)
		{
			if (string.IsNullOrWhiteSpace(value)) return;
			data[key] = value;
		}

		/// <summary>
		/// MegamanEvent and WebRtcEvent are unrelated types, so each has its own overload. Because
		/// the method is async void, callers return before the post finishes.
		/// </summary>
		private static async void _SendAsync(MegamanEvent evt)
		{
			try
			{
				// Serialization and the endpoint lookup sit inside the try here, so an exception
				// from either is logged.
				HttpContent content = HttpUtilities.SerializeObject(evt);
				string uri = HttpUtilities.AdjustEndpoint(Resources.w3_Events);

				// The client is chosen at send time. With no current user, the event still goes
				// out through the unauthenticated JSON client.
				using (HttpClient client = CaffeineUser.User == null ?
					HttpUtilities.GetJsonHttpClient() : HttpUtilities.GetAuthorizedHttpClient())
				{
					HttpResponseMessage response = await client.PostAsync(uri, content);
					if (response.IsSuccessStatusCode == false)
					{
						Log.Error(string.Format(
							"Failed to send {0} event [{1}]",
							evt.EventType, response.StatusCode));
					}
				}
			}
			catch (System.Exception ex)
			{
				Log.Error(string.Format(
					"Failed to send {0} event with exception [{1}, {2}]",
					evt.EventType, ex.Message, ex.InnerException));
			}
		}

		private static async void _SendAsync(WebRtcEvent evt)
		{
			// Unlike the MegamanEvent overload, these two steps run before the try block, so an
			// exception from them is not caught by its handler.
			HttpContent content = HttpUtilities.SerializeObject(evt);
			string uri = HttpUtilities.AdjustEndpoint(Resources.w3_Events);

			try
			{
				using (HttpClient client = CaffeineUser.User == null ?
					HttpUtilities.GetJsonHttpClient() : HttpUtilities.GetAuthorizedHttpClient())
				{
					HttpResponseMessage response = await client.PostAsync(uri, content);
					if (response.IsSuccessStatusCode == false)
					{
						Log.Error(string.Format(
							"Failed to send {0} event [{1}]",
							evt.EventType, response.StatusCode));
					}
				}
			}
			catch (System.Exception ex)
			{
				Log.Error(string.Format(
					"Failed to send {0} event with exception [{1}, {2}]",
					evt.EventType, ex.Message, ex.InnerException));
			}
		}

		/// <summary>
		/// A fresh dictionary is built on every call, so keys added for one event never carry over
		/// to another.
		/// </summary>
		private static Dictionary<string, string> _DataDict()
		{
			return new Dictionary<string, string> {
				["version"] = App.Version
			};
		}

		/// <summary>
		/// Example: "cdn_connection_lost" returns {version = App.Version, issue =
		/// cdn_connection_lost}.
		/// </summary>
		private static Dictionary<string, string> _BroadcasterIssueDict(string issue)
		{
			var dict = _DataDict();
			dict["issue"] = issue;
			return dict;
		}
	}
}
