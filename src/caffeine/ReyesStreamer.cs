/*
 * Publishes a game feed and a webcam feed over two WebRTC peer connections. StartAsync creates an
 * SDP offer on each connection, sends both through CursedStageState.CreateStream, validates the
 * reply, stores it as BroadcastManager.CursedStageState, and copies each feed's stream ID and URL
 * into the matching ReyesShepardClient. It then applies each answer with H264 bitrate limits and
 * forced Opus settings, trickles the gathered ICE candidates to the two clients and starts their
 * heartbeats. Failure signals from both clients are relayed through the streamer's events, and
 * Dispose releases the clients and both peer connections passed to the constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using WebSocketSharp.Net;

namespace caffeine
{
	class ReyesStreamer : IDisposable
	{
		/// <summary>
		/// One client per feed; both are wired to the same handlers in the constructor, so a
		/// relayed event does not say which feed raised it.
		/// </summary>
		readonly ReyesShepardClient _shepardWebcam;
		readonly ReyesShepardClient _shepardGame;

        /// <summary>
        /// Each offer is created before the CreateStream request and reused later as the local
        /// description, so the SDP sent to the server and the one applied locally are the same
        /// string.
        /// </summary>
        private string _gameOffer;
        private string _webcamOffer;


        readonly WebRtcPeerConnection _peerConnectionGame;
        readonly WebRtcPeerConnection _peerConnectionWebcam;

        public static DateTime StreamerReady { get; private set; } = DateTime.MinValue;

        public delegate void StreamingEventHandler();
		/// <summary>
		/// Raised once per successful StartAsync, after both ICE trickles succeed and before the
		/// heartbeats start.
		/// </summary>
		public event StreamingEventHandler CDNReceivingVideo;
		/// <summary>
		/// Raised from StartAsync's finally block whenever startup did not finish: invalid reply, a
		/// failed description or Opus step, a failed trickle, or a caught exception.
		/// </summary>
		public event StreamingEventHandler CDNConnectionFailed;
		/// <summary>
		/// Raised only when the reply fails validation and its error response's IsOutOfCapacity
		/// returns true; CDNConnectionFailed still follows.
		/// </summary>
		public event StreamingEventHandler CDNOutOfCapacityEvent;
		/// <summary>
		/// Raised when either Shepard client raises StreamFailure.
		/// </summary>
		public event StreamingEventHandler CDNEndpointDied;
		/// <summary>
		/// Raised when either Shepard client raises ConnectionQualityEvent.
		/// </summary>
		public event StreamingEventHandler JanusSlowLink;


        /// <summary>
        /// Cancelled and disposed by Dispose; reading Token after that throws
        /// ObjectDisposedException, so take the token while the streamer is alive.
        /// </summary>
        private CancellationTokenSource _cancellationTokenSource = new CancellationTokenSource();
        public System.Threading.CancellationToken getCancellationToken()
        {
            return _cancellationTokenSource.Token;
        }

        /// <summary>
        /// Static and read at the start of every StartAsync, so a change applies to the next start
        /// on any instance, not to a stream already set up.
        /// </summary>
        public static string H264EncoderType { get; set; } = "default";

        public ReyesStreamer(WebRtcPeerConnection game, WebRtcPeerConnection webcam)
        {
            _shepardWebcam = new ReyesShepardClient("webcam");
            _shepardWebcam.StreamFailure += _shepard_StreamFailure;
            _shepardWebcam.ConnectionQualityEvent += _shepard_PoorConnectionQualityEvent;

            _shepardGame = new ReyesShepardClient("game");
            _shepardGame.StreamFailure += _shepard_StreamFailure;
            _shepardGame.ConnectionQualityEvent += _shepard_PoorConnectionQualityEvent;

            _peerConnectionGame = game;
            _peerConnectionWebcam = webcam;
        }

        private void _janus_VideoRoomFailure()
		{
			CDNEndpointDied?.Invoke();
		}

		private void _janus_SlowLinkEvent()
		{
			JanusSlowLink?.Invoke();
		}

		private void _shepard_StreamStarted()
		{
			CDNReceivingVideo?.Invoke();
		}

		private void _shepard_StreamFailure()
		{
			CDNEndpointDied?.Invoke();
		}

		private void _shepard_PoorConnectionQualityEvent()
		{
			JanusSlowLink?.Invoke();
		}

        /// <summary>
        /// Returns null when ShepardInfo is null; otherwise its StreamId, which StartAsync
        /// overwrites with the game feed's ID once the reply validates.
        /// </summary>
        public string GetGameID()
        {
            if (_shepardGame != null && _shepardGame.ShepardInfo != null)
                return _shepardGame.ShepardInfo.StreamId;

            return null;
        }

        public string GetWebcamID()
        {
            if (_shepardWebcam != null && _shepardWebcam.ShepardInfo != null)
                return _shepardWebcam.ShepardInfo.StreamId;

            return null;
        }

        /// <summary>
        /// Runs the checks in order and logs and returns false at the first failure, so StartAsync
        /// reads feeds, answers, IDs and URLs only after all are present for both feeds.
        /// </summary>
        private bool isValidResponse(CursedStageState response)
        {
            if (response == null || response.PayloadInfo == null || response.PayloadInfo.Feeds == null)
            {
                Log.Error("Failed to get a valid response from new reyes.");
                return false;
            }

            // A missing broadcast ID in the reply is accepted while the current stage state still
            // holds one; StartAsync then copies that earlier ID into the new state.
            if (string.IsNullOrEmpty(response.PayloadInfo.BroadcastID) && string.IsNullOrEmpty(BroadcastManager.CursedStageState.PayloadInfo.BroadcastID))
            {
                Log.Error("Cannot able to find a broadcast id");
                return false;
            }

            // Feed IDs come from BroadcastManager, not from the reply, and both must be set before
            // the reply's feed map is looked up.
            string gameFeedId = BroadcastManager.GameFeedId;
            string cameraFeedId = BroadcastManager.CameraFeedId;

            if (String.IsNullOrEmpty(gameFeedId) || String.IsNullOrEmpty(cameraFeedId))
            {
                Log.Error("Invalid game or camera feed id's");
                return false;
            }

            if (response.PayloadInfo.Feeds[gameFeedId] == null || response.PayloadInfo.Feeds[cameraFeedId] == null)
            {
                Log.Error("Failed to get a stream information in the response from new reyes.");
                return false;
            }

            FeedStream gameStream = response.PayloadInfo.Feeds[gameFeedId].Stream;
            FeedStream cameraStream = response.PayloadInfo.Feeds[cameraFeedId].Stream;

            if (String.IsNullOrEmpty(gameStream.SDPAnswer) || String.IsNullOrEmpty(cameraStream.SDPAnswer))
            {
                Log.Error("Failed to get a SDP answer in response from new reyes.");
                return false;
            }


            if (String.IsNullOrEmpty(gameStream.ID) || String.IsNullOrEmpty(cameraStream.ID))
            {
                Log.Error("Failed to get a Shepard stream id's in response from new reyes.");
                return false;
            }

            if (String.IsNullOrEmpty(gameStream.Url) || String.IsNullOrEmpty(cameraStream.Url))
            {
                Log.Error("Failed to get a Shepard stream url's in response from new reyes.");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Steps run in a fixed order: encoder type, both offers, CreateStream, validation, stage
        /// state update, game then webcam descriptions, ICE gathering, game then webcam trickle,
        /// then the started event and heartbeats. Any step that fails returns early and leaves
        /// startupCompleted false.
        /// </summary>
        public async Task StartAsync(WebRtcPeerConnection.VariableBitrateConfig gameBitrateConfig, uint gameAudioBitrateBps, WebRtcPeerConnection.VariableBitrateConfig webcamBitrateConfig, uint webcamAudioBitrateBps, string stageId)
        {
            Log.Debug("StartAsync called for new reyes");

            WebRtcDll.WebrtcSetH264EncoderType(H264EncoderType);

            // Stays false on every early return and on exceptions, so the finally block raises
            // CDNConnectionFailed exactly once for any unfinished start.
            bool startupCompleted = false;

            try
            {
                // Create SDP offer
                Log.Debug("Creating SDP offers for new reyes");

                _gameOffer = await this._peerConnectionGame.CreateOfferAsync();
                _webcamOffer = await this._peerConnectionWebcam.CreateOfferAsync();

                string gameFeedId = BroadcastManager.GameFeedId;
                string cameraFeedId = BroadcastManager.CameraFeedId;

                // Both offers go in one request; the reply's StageResponse is what gets validated,
                // and its ErrorResponse is consulted only for the capacity check.
                ReyesResponse reyesResponse = await CursedStageState.CreateStream(gameFeedId, _gameOffer, cameraFeedId, _webcamOffer);

                if (!isValidResponse(reyesResponse.StageResponse))
                {
                    // CDNConnectionFailed follows once, from the finally block.
                    if (reyesResponse.ErrorResponse != null && reyesResponse.ErrorResponse.IsOutOfCapacity())
                    {
                        CDNOutOfCapacityEvent?.Invoke();
                    }
                    return;
                }

                CursedStageState response = reyesResponse.StageResponse;

                //Handle reconnection cases where the stage id has changed

                String lastStageId = BroadcastManager.CursedStageState.PayloadInfo.BroadcastID;
                String newStageId = response.PayloadInfo.BroadcastID;

                //Update with the cursed stage state
                BroadcastManager.CursedStageState = response;

                // Keeps the earlier broadcast ID when the reply omits one: last "A" and new ""
                // gives "A", while last "A" and new "B" gives "B".
                if(response != null && String.IsNullOrEmpty(newStageId) && !String.IsNullOrEmpty(lastStageId))
                {
                    BroadcastManager.CursedStageState.PayloadInfo.BroadcastID = lastStageId;
                }

                // Feeds are read from the stored state, which is the validated reply, so entries
                // for both feed IDs are present.
                CursedStageState cursedStageState = BroadcastManager.CursedStageState;

                FeedStream gameFeedInfo = cursedStageState.PayloadInfo.Feeds[gameFeedId].Stream;
                FeedStream cameraFeedInfo = cursedStageState.PayloadInfo.Feeds[cameraFeedId].Stream;

                // From here GetGameID and GetWebcamID return the stream IDs from the reply.
                _shepardGame.ShepardInfo.StreamId = gameFeedInfo.ID;
                _shepardWebcam.ShepardInfo.StreamId = cameraFeedInfo.ID;

                _shepardGame.ShepardInfo.ShepardUrl = gameFeedInfo.Url;
                _shepardWebcam.ShepardInfo.ShepardUrl = cameraFeedInfo.Url;

                Log.Info(String.Format("Webcam stream setup for new reyes. {0}", cursedStageState));

                // Each answer is parsed, its H264 format parameters rewritten by setVideoBitrate,
                // and serialized back before being applied as the remote description.
                SDP gameSDP = new SDP(gameFeedInfo.SDPAnswer);
                setVideoBitrate(gameSDP, gameBitrateConfig);
                string gameAnswerSDP = gameSDP.ToString();

                SDP webcamSDP = new SDP(cameraFeedInfo.SDPAnswer);
                setVideoBitrate(webcamSDP, webcamBitrateConfig);
                string webcamAnswerSDP = webcamSDP.ToString();

                uint gameAudioChannels = 2; // stereo
                var gameApplication = WebRtcDll.WebrtcOpusApplication.Audio; // high-quality unconstrained audio

                uint webcamAudioChannels = 1; // mono
                // The webcam uses Speech mode unless the DisableVoiceProcessing setting is on, in
                // which case it gets the same Audio mode as the game.
                var webcamApplication = caffeine.Properties.Settings.Default.DisableVoiceProcessing
                    ? WebRtcDll.WebrtcOpusApplication.Audio
                    : WebRtcDll.WebrtcOpusApplication.Speech;

                // Per connection the order is local offer, then speech processing and Opus
                // settings, then remote answer; a false result aborts the whole start, and a
                // webcam failure leaves the game connection already configured.
                if (!await _peerConnectionGame.SetLocalDescriptionAsync(_gameOffer))
                {
                    Log.Error("_peerConnectionGame.SetLocalDescription failed with game offer.");
                    return;
                }
                // Game audio always uses Audio mode, so speech processing is always turned off
                // here.
                _peerConnectionGame.EnableSpeechProcessing(gameApplication == WebRtcDll.WebrtcOpusApplication.Speech);
                if (!_peerConnectionGame.ForceOpusParameters(gameAudioChannels, gameAudioBitrateBps, gameApplication))
                {
                    Log.Error("_peerConnectionGame.ForceOpusParameters failed for game.");
                    return;
                }
                if (!await _peerConnectionGame.SetRemoteDescriptionAsync("answer", gameAnswerSDP))
                {
                    Log.Error("_peerConnectionGame.SetRemoteDescription failed with game answer.");
                    return;
                }



                if (!await _peerConnectionWebcam.SetLocalDescriptionAsync(_webcamOffer))
                {
                    Log.Error("_peerConnectionWebcam.SetLocalDescription failed with webcam offer.");
                    return;
                }
                // Speech processing is on exactly when the webcam uses Speech mode.
                _peerConnectionWebcam.EnableSpeechProcessing(webcamApplication == WebRtcDll.WebrtcOpusApplication.Speech);
                if (!_peerConnectionWebcam.ForceOpusParameters(webcamAudioChannels, webcamAudioBitrateBps, webcamApplication))
                {
                    Log.Error("_peerConnectionWebcam.ForceOpusParameters failed for webcam.");
                    return;
                }
                if (!await _peerConnectionWebcam.SetRemoteDescriptionAsync("answer", webcamAnswerSDP))
                {
                    Log.Error("_peerConnectionWebcam.SetRemoteDescription failed with webcam answer.");
                    return;
                }

                // ICE Candidates
                var gameIceCandidatesInfo = await _peerConnectionGame.iceCandidatesTask;
                // The awaited task yields the gathered candidates; each is copied field by field
                // into the client's ICECandidate type, keeping order. An empty set becomes an
                // empty array that is still sent.
                var gameIceCandidates = new ReyesShepardClient.ICECandidate[gameIceCandidatesInfo.Count()];
                int i = 0;
                foreach (var candidateInfo in gameIceCandidatesInfo)
                {
                    var iceCandidate = new ReyesShepardClient.ICECandidate();
                    iceCandidate.Candidate = candidateInfo.sdp;
                    iceCandidate.SdpMid = candidateInfo.sdpMid;
                    iceCandidate.SdpMLineIndex = candidateInfo.sdpMLineIndex;
                    gameIceCandidates[i] = iceCandidate;
                    i++;
                }
                var webcamIceCandidatesInfo = await _peerConnectionWebcam.iceCandidatesTask;
                var webcamIceCandidates = new ReyesShepardClient.ICECandidate[webcamIceCandidatesInfo.Count()];
                i = 0;
                foreach (var candidateInfo in webcamIceCandidatesInfo)
                {
                    var iceCandidate = new ReyesShepardClient.ICECandidate();
                    iceCandidate.Candidate = candidateInfo.sdp;
                    iceCandidate.SdpMid = candidateInfo.sdpMid;
                    iceCandidate.SdpMLineIndex = candidateInfo.sdpMLineIndex;
                    webcamIceCandidates[i] = iceCandidate;
                    i++;
                }

                // The stageId argument is sent, not the broadcast ID from the reply; a null
                // response aborts, and the webcam trickle is skipped if the game one fails.
                var gameTrickleResponse = await _shepardGame.TrickleIceCandidates(stageId, gameIceCandidates);

                if (gameTrickleResponse == null)
                {
                    Log.Error("Failed to send ICE candidate trickle to Shepard for game.");
                    return;
                }

                var webcamTrickleResponse = await _shepardWebcam.TrickleIceCandidates(stageId, webcamIceCandidates);

                if (webcamTrickleResponse == null)
                {
                    Log.Error("Failed to send ICE candidate trickle to Shepard for webcam.");
                    return;
                }

                // Reaching here means both trickles were accepted; the event fires before either
                // heartbeat starts.
                _shepard_StreamStarted();
                _shepardGame.StartHeartbeat();
                _shepardWebcam.StartHeartbeat();

                startupCompleted = true;
            }
            catch (Exception e)
            {
                // The exception is logged and not rethrown, so callers learn of the failure only
                // through CDNConnectionFailed.
                Log.Error("Streamer.StartAsync caught an exception. " + e.ToString());
            }
            finally
            {
                if (!startupCompleted)
                    CDNConnectionFailed?.Invoke();
            }
        }

        /// <summary>
        /// Converts bits per second to kilobits by integer division, dropping any remainder: maxBps
        /// 2,500,999 gives "2500", and anything below 1000 gives "0". The three values are set as
        /// H264 format parameters in the answer.
        /// </summary>
        private static void setVideoBitrate(SDP sdp, WebRtcPeerConnection.VariableBitrateConfig conf)
        {
            uint maxKb = (conf.maxBps / 1000u);
            uint minKb = (conf.minBps / 1000u);
            uint startKb = (conf.nextTargetBps / 1000u);

            // modify H264 format parameters
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            parameters["x-google-max-bitrate"] = maxKb.ToString();
            parameters["x-google-min-bitrate"] = minKb.ToString();
            parameters["x-google-start-bitrate"] = startKb.ToString();

            SDP.Codec h264 = SDP.Codec.H264;
            sdp.UpdateFormatParameters(h264, parameters);
        }

        private static void setAudioBitrate(SDP sdp, uint audioBitrateKbps)
        {
            sdp.SetMediaBandwidth("audio", audioBitrateKbps);
        }

        #region IDisposable Support
        /// <summary>
        /// Makes repeated Dispose calls no-ops.
        /// </summary>
        private bool disposedValue = false; // To detect redundant calls

        /// <summary>
        /// Cancels the token source before disposing it so holders of the token see cancellation,
        /// then disposes the Shepard clients and the two peer connections. With disposing false
        /// only the flag is set.
        /// </summary>
        protected virtual void Dispose(bool disposing)
		{
			if (!disposedValue)
			{
				if (disposing)
				{
					Log.Debug("Disposing of Streamer cancellation token source");

                    _cancellationTokenSource.Cancel();
                    _cancellationTokenSource.Dispose();

					if (_shepardGame != null)
					{
						_shepardGame.Dispose();
					}

                    if (_shepardWebcam != null)
                    {
                        _shepardWebcam.Dispose();
                    }

                    _peerConnectionGame.Dispose();
                    _peerConnectionWebcam.Dispose();
				}

				disposedValue = true;
			}
		}

		public void Dispose()
		{
			Dispose(true);
		}
		#endregion
	}
}
