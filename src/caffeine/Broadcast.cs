/*
 * Holds the client-side state of the user's broadcast and sends it to the broadcasts endpoints
 * that HttpUtilities.RoadhogURL builds. Setting State raises BroadcastStateChanged. Going online
 * starts counting wallet credits and connects the viewer list; going offline reverses both.
 * Assigning GameImage or CameraImage starts a JPEG multipart image upload. Metadata updates, image
 * uploads and taking the broadcast offline all run through HttpUtilities.OperationWithRetry. The
 * image uploads read the broadcast id from BroadcastManager.CursedStageState and overwrite Id with
 * it.
 */
using caffeine.Properties;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Web;

namespace caffeine
{
	public class Broadcast
	{
		int _networkBadTickCount = 0;
		/// <summary>
		/// Setting false records the current tick count; setting true does nothing. The getter
		/// reports good once more than 2000 ms have passed. For example, marked bad at tick 10,000,
		/// it reads bad until tick 12,001. The initial 0 reads good once TickCount passes 2000.
		/// </summary>
		public bool NetworkGood
		{
			get
			{
				return (System.Environment.TickCount - _networkBadTickCount) > 2000;
			}

			set
			{
				if (!value)
					_networkBadTickCount = System.Environment.TickCount;
			}
		}

		InjectedGame _capturedGame = null;
		internal InjectedGame CapturedGame
		{
			get
			{
				return _capturedGame;
			}
			set
			{
				// Assigning the same game does nothing. Otherwise the old game's StopGameCapture
				// event fires before its capture stops, and the new game starts capturing before
				// StartGameCapture fires for it.
				if (_capturedGame == value)
					return;
				if (_capturedGame != null)
				{
					StopGameCapture(_capturedGame);
					_capturedGame.StopCapture();
				}
				_capturedGame = value;
				if (_capturedGame != null)
				{
					_capturedGame.StartCapture();
					StartGameCapture(_capturedGame);
				}
			}
		}

		public delegate void StartGameCaptureHandler(InjectedGame _game);
		public delegate void StopGameCaptureHandler(InjectedGame _game);
		public event StopGameCaptureHandler StopGameCapture = null;
		public event StartGameCaptureHandler StartGameCapture = null;

		private Game _foregroundGame = null;
		public Game ForegroundGame
		{
			get
			{
				// With nothing captured this is null, and the getter returns null even if a
				// foreground game was set.
				var res = CapturedGame?.SupportedGame;

				if (res != null)
				{
					// The stored foreground game is used only when the captured game is capture
					// software. In every other case the captured game wins.
					if (res.IsCaptureSoftware)
					{
						// In this case, that captured game is not what the user
						// is playing, so present some other game the user is playing.
						if (_foregroundGame != null)
							res = _foregroundGame;
					}
				}

				return res;
			}

			set
			{
				_foregroundGame = value;
			}
		}

		public delegate void BroadcastStateChangedHandler(object sender, string currentValue, string oldValue);
		public delegate void CreditsEarnedDelegate();
		public event BroadcastStateChangedHandler BroadcastStateChanged;
		public event CreditsEarnedDelegate CreditsEarned;

        public Broadcast() { }

		/// <summary>
		/// Static, so it reads the shared BroadcastManager.Broadcast, not the instance a caller
		/// holds. For example, with an empty saved name and a non-capture game, the default
		/// "playing" name is used. With rating 1, the 17+ tag wraps whichever name was chosen,
		/// including a custom one.
		/// </summary>
		public static string Name
		{
			get
			{
				// Fall back to a default name when none is set
				string name = Properties.Settings.Default.BroadcastName;
				Game game = BroadcastManager.Broadcast.ForegroundGame;
				if (string.IsNullOrWhiteSpace(name))
				{
					if ((game == null) || (game.IsCaptureSoftware))
						name = Properties.Resources.DefaultBroadcastName;
					else
						name = string.Format(Properties.Resources.DefaultBroadcastNamePlayingGame, game.GameName);
				}

				// Append the 17+ tag to the broadcast title if rating selected
				if (Settings.Default.BroadcastRating == 1)
				{
					name = string.Format(Properties.Resources.Rating17PlusTag, name);
				}
				
				return name;
			}
		}

		public string Id { get; set; }
		public string Description { get; set; }
		public int CaffeinationLevel { get; set; }
		public const string kOnline = "ONLINE";
		public const string kOffline = "OFFLINE";

		string _state = kOffline;
		public string State
		{
			get
			{
				return _state;
			}
			set
			{
				// Only a real change raises the event, and the event runs before the credit and
				// viewer-list side effects. Any value other than kOnline takes the offline branch.
				if (value != _state)
				{
					string oldState = _state;
					_state = value;
					BroadcastStateChanged?.Invoke(this, _state, oldState);
					if (_state == kOnline)
					{
						// Takes a snapshot of the wallet as the baseline for earned credits. A
						// null wallet value leaves the baseline null until the first update fills
						// it in.
						_startingCredits = CaffeineUser.User.WalletCredits;
						CaffeineUser.User.WalletUpdated += User_WalletUpdated;
						ViewerList.Connect();
					}
					else
					{
						CaffeineUser.User.WalletUpdated -= User_WalletUpdated;
						EarnedCredits = 0;
						_startingCredits = null;
						ViewerList.Disconnect();
					}
				}
			}
		}

		/// <summary>
		/// Counts the rise in the wallet above baseline plus credits already counted. For example,
		/// baseline 100, earned 5, wallet 112 gives change 7 and earned 12. A drop is ignored. When
		/// the baseline is null, it is set to wallet minus earned, so credits already counted keep
		/// counting.
		/// </summary>
		private void User_WalletUpdated()
		{
			long wc = CaffeineUser.User.WalletCredits.Value;
			if (_startingCredits.HasValue)
			{
				long change = wc - (_startingCredits.Value + EarnedCredits);
				if (change > 0)
				{
					EarnedCredits += change;
					CreditsEarned?.Invoke();
				}
			}
			else
				_startingCredits = wc - EarnedCredits;
		}

		public long EarnedCredits { get; private set; }
		/// <summary>
		/// Credits added here raise EarnedCredits, so a later wallet rise of the same amount yields
		/// a change of 0 rather than being counted twice.
		/// </summary>
		public void AddCredits(long credits)
		{
			if (credits < 0)
				throw new ArgumentException("Trying to add negative credits");
			EarnedCredits += credits;
			CreditsEarned?.Invoke();
		}

		BitmapFrame _cameraImage = null;
		BitmapFrame _gameImage = null;
		public BitmapFrame CameraImage
		{
			get
			{
				return _cameraImage;
			}
			set
			{
				_cameraImage = value;
				if (_cameraImage != null)
				{
					// Each non-null assignment uploads the current pair of images; assigning null
					// uploads nothing.
					UpdateBroadcastImagesAsync(GameImage, _cameraImage);
				}
			}
		}

		public BitmapFrame GameImage
		{
			get
			{
				return _gameImage;
			}
			set
			{
				_gameImage = value;
				if (_gameImage != null)
				{
					UpdateBroadcastImagesAsync(_gameImage, CameraImage);
				}
			}
		}

		public string ContentRating { get; set; } = "PG";
		public string Platform { get; set; } = "PC";

		public ViewerList ViewerList { get; } = new ViewerList();

		long? _startingCredits = 0;

		public async Task<bool> TakeOffline()
		{
			return await HttpUtilities.OperationWithRetry(_TakeOffline, 3, "Take broadcast offline");
		}
		/// <summary>
		/// An offline broadcast counts as success. State changes only after the server accepts the
		/// PUT, and that change runs the offline side effects.
		/// </summary>
		async Task<bool> _TakeOffline()
		{
			if (State == kOffline)
				return true;

			using (var client = HttpUtilities.GetAuthorizedHttpClient())
			{
				var encodedBroadcastId = HttpUtility.UrlEncode(Id);
				var url = HttpUtilities.RoadhogURL("v1", "broadcasts/" + encodedBroadcastId);

				// kOffline is passed explicitly because State stays online until the response
				// arrives.
				var content = HttpUtilities.SerializeObject(_RoadhogData(ForegroundGame, kOffline));
				var response = await client.PutAsync(url, content);
				if (response.IsSuccessStatusCode)
					State = kOffline;
				return response.IsSuccessStatusCode;
			}
		}
		public async void UpdateAsync(InjectedGame g, Action successHandler, Action failureHandler)
		{
			// With no frames pending, this reports success at once without any request.
			if (GameImage == null && CameraImage == null)
			{
				successHandler?.Invoke();
				return;
			}

			// The frames are copied to locals before the retry loop, so every attempt sends the
			// same frames even though the properties are cleared below.
			var gameImage = GameImage;
			var cameraImage = CameraImage;
			await HttpUtilities.OperationWithRetry(async () =>
			{
				// If the broadcast is already online, the attempt counts as done and neither
				// handler is called.
				if (State == kOnline)
					return true;

				using (var multipart = new MultipartFormDataContent())
				using (var client = HttpUtilities.GetAuthorizedHttpClient())
				using (var gameStream = new MemoryStream())
				using (var cameraStream = new MemoryStream())
				{
					Id = BroadcastManager.CursedStageState.PayloadInfo.BroadcastID;
					if (string.IsNullOrEmpty(this.Id))
					{
						Log.Error("Empty broadcast id cannot be used to upload broadcast image");
						failureHandler?.Invoke();
						return false;
					}

					var encodedBroadcastId = HttpUtility.UrlEncode(Id);
					var url = HttpUtilities.RoadhogURL("v1", "broadcasts/" + encodedBroadcastId);

					UpdateMultipartFormDataWithBitmapFrame(multipart, gameStream, gameImage, "game_image");
					// Setting null here starts no upload, because the setter uploads only non-null
					// frames.
					GameImage = null;

					UpdateMultipartFormDataWithBitmapFrame(multipart, cameraStream, cameraImage, "webcam_image");
					CameraImage = null;

					var response = await client.PutAsync(url, multipart);
					if (response.IsSuccessStatusCode)
					{
						successHandler?.Invoke();
						return true;
					}
				}
				// Runs on every failed attempt, not once per call.
				failureHandler?.Invoke();

                return false;
			},
			3, "UpdateAsync");
		}

		/// <summary>
		/// Builds {"broadcast": {...}}. An empty state argument falls back to the current State.
		/// game_id is added only when a game is given.
		/// </summary>
		Dictionary<string, Dictionary<string, string>> _RoadhogData(Game g, string state = "")
		{
			var broadcastData = new Dictionary<string, string>
			{
				{ "name", Name },
				{ "description", string.IsNullOrWhiteSpace(Description) ? "" : Description },
				{ "content_rating", ContentRating },
				{ "platform", Platform },
				{ "state", string.IsNullOrWhiteSpace(state) ? State : state }
			};

			if (g != null)
				broadcastData["game_id"] = g.Id;

			return new Dictionary<string, Dictionary<string, string>> { { "broadcast", broadcastData } };
		}

		public void UpdateAsync()
		{
			ThreadUtilities.Defer(async () =>
			{
				await HttpUtilities.OperationWithRetry(_Update, 3, "Update broadcast data");
			});
		}

		public async Task<bool> _Update()
		{
			// Metadata-only PUT; it is skipped while the broadcast is offline.
			if (State == kOffline)
				return false;

			var data = _RoadhogData(ForegroundGame);

			using (var client = HttpUtilities.GetAuthorizedHttpClient())
			{
				var d = new BroadcastData(this);

				var url = HttpUtilities.RoadhogURL("v1", "broadcasts/" + Id);
				var content = HttpUtilities.SerializeObject(data);

				var response = await client.PutAsync(url, content);
				if (response.IsSuccessStatusCode)
				{
					Log.Debug("Broadcast.Update succeeded");
					return true;
				}
				Log.Error($"Broadcast.Update failed. {response.StatusCode}");
				return false;
			}
		}

		void ContentTypeAndFileExtensionForEncoder(JpegBitmapEncoder encoder, ref string contentType, ref string extension)
		{
			// Takes the first entry of the encoder's comma-separated MIME types and of its file
			// extensions.
			string[] codecMimeTypes = encoder.CodecInfo.MimeTypes.Split(new[] { ',' });
			if (codecMimeTypes.Length == 0)
			{
				contentType = string.Empty;
			}

			contentType = codecMimeTypes[0];
			string[] codecExtensions = encoder.CodecInfo.FileExtensions.Split(new[] { ',' });
			if (codecExtensions.Length != 0)
			{
				extension = string.Empty;
			}

			extension = codecExtensions[0];
		}

		/// <summary>
		/// Encodes the frame as JPEG at quality 80 into the caller's stream and rewinds it so
		/// StreamContent reads from the start. It then adds the frame as field broadcast[label]. A
		/// null frame or stream, or a blank label, adds nothing, so a form may carry only one
		/// image. Callers own the streams in using blocks, which keeps them open until the PUT is
		/// sent.
		/// </summary>
		void UpdateMultipartFormDataWithBitmapFrame(MultipartFormDataContent multipart, MemoryStream stream, BitmapFrame frame, string label)
		{
			if (frame == null || stream == null || String.IsNullOrWhiteSpace(label))
				return;

			var encoder = new JpegBitmapEncoder();
			encoder.QualityLevel = 80;

			var gameContentType = string.Empty;
			var gameImageExtension = string.Empty;

			ContentTypeAndFileExtensionForEncoder(encoder, ref gameContentType, ref gameImageExtension);

			// reset stream for individual saves
			encoder.Frames.Add(frame);
			encoder.Save(stream);
			stream.Seek(0, SeekOrigin.Begin);

			var streamContent = new StreamContent(stream);
			streamContent.Headers.ContentType = new MediaTypeHeaderValue(gameContentType);
			multipart.Add(streamContent, $"broadcast[{label}]", $"{label}_{gameImageExtension}");
		}

		/// <summary>
		/// Fire-and-forget upload, skipped while offline. Each attempt refreshes Id from
		/// CursedStageState; a missing stage state or an empty id fails that attempt. Up to 2
		/// attempts are passed to the retry helper. Success clears both frames, and because the
		/// setters ignore null, no further upload starts.
		/// </summary>
		public async void UpdateBroadcastImagesAsync(BitmapFrame gameImage, BitmapFrame cameraImage)
		{
			if (State == kOffline || (gameImage == null && cameraImage == null))
				return;

			var updated = await HttpUtilities.OperationWithRetry(async () =>
			{
				using (var multipart = new MultipartFormDataContent())
				using (var client = HttpUtilities.GetAuthorizedHttpClient())
				using (var gameStream = new MemoryStream())
				using (var cameraStream = new MemoryStream())
				{
					if (BroadcastManager.CursedStageState == null || BroadcastManager.CursedStageState.PayloadInfo == null)
						return false;

					Id = BroadcastManager.CursedStageState.PayloadInfo.BroadcastID;

					if (string.IsNullOrEmpty(this.Id))
						return false;

					var encodedBroadcastId = HttpUtility.UrlEncode(Id);
					var url = HttpUtilities.RoadhogURL("v1", $"upload/broadcast-images?broadcast_id={encodedBroadcastId}");

					UpdateMultipartFormDataWithBitmapFrame(multipart, gameStream, gameImage, "game_image");
					UpdateMultipartFormDataWithBitmapFrame(multipart, cameraStream, cameraImage, "webcam_image");

					var response = await client.PutAsync(url, multipart);
					if (response.IsSuccessStatusCode)
					{
						CameraImage = null;
						GameImage = null;
						return true;
					}
					return false;
				}
			}, 2, "UpdateBroadcastImagesAsync");

			if (!updated)
			{
				Log.Error("Failed to update broadcast image");
			}

		}

		/// <summary>
		/// Serializable mirror of the broadcast fields. Unlike _RoadhogData, it sets GameID to ""
		/// when no foreground game exists instead of leaving the key out.
		/// </summary>
		[DataContract]
		public class BroadcastData
		{
			public const string key = "broadcast";
			[DataMember(Name = "id")]
			public string Id { get;  set; }

			[DataMember(Name = "name", IsRequired = true)]
			public string Name { get; set; }

			[DataMember(Name = "description")]
			public string Description { get; set; }

			[DataMember(Name = "platform", IsRequired = true)]
			public string Platform { get; set; }

			[DataMember(Name = "state", IsRequired = true)]
			public string State { get; set; }

			// An optional source identifier.
			[DataMember(Name = "game_id")]
			public string GameID { get; set; }

			[DataMember(Name = "content_rating", IsRequired = true)]
			public string ContentRating { get; set; }

			public BroadcastData(Broadcast b)
			{
				Name = Broadcast.Name;
				Description = b.Description;
				Platform = b.Platform;
				State = b.State;
				GameID = "";
				ContentRating = b.ContentRating;
				if (b.ForegroundGame != null)
					GameID = b.ForegroundGame.Id;
			}
		}
	}
}
