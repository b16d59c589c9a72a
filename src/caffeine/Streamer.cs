/*
 * Sets up two parallel WebRTC streams, game and webcam, each paired with its own ShepardClient,
 * and reports their outcome through four events that carry no arguments. StartAsync runs one fixed
 * sequence: create both offers and post each to its client, rewrite the H264 bitrate parameters in
 * both answers, then apply the local offer, Opus settings and remote answer on each connection.
 * After that it sends each connection's gathered ICE candidates and starts both heartbeats. A step
 * that fails logs and returns, and the finally block then raises CDNConnectionFailed. Dispose
 * cancels the token source and disposes both clients and both peer connections passed to the
 * constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Diagnostics;

namespace caffeine
{
    class Streamer : IDisposable
    {
        /// <summary>
        /// Handlers get no arguments, so a subscriber learns only which event fired, not which
        /// stream it came from.
        /// </summary>
        public delegate void StreamingEventHandler();
        /// <summary>
        /// Raised from StartAsync once both ICE candidate lists have been accepted, just before the
        /// heartbeats start.
        /// </summary>
        public event StreamingEventHandler CDNReceivingVideo;
        /// <summary>
        /// Raised by StartAsync's finally block whenever startup does not complete, whether by
        /// early return or by exception.
        /// </summary>
        public event StreamingEventHandler CDNConnectionFailed;
        /// <summary>
        /// Raised when either ShepardClient raises StreamFailure.
        /// </summary>
        public event StreamingEventHandler CDNEndpointDied;
        /// <summary>
        /// Raised when either ShepardClient raises ConnectionQualityEvent.
        /// </summary>
        public event StreamingEventHandler JanusSlowLink;

        public static DateTime StreamerReady { get; private set; } = DateTime.MinValue;

        /// <summary>
        /// Read at the start of every StartAsync call, so a change affects only streams started
        /// after it.
        /// </summary>
        public static string H264EncoderType { get; set; } = "default";

        private readonly ShepardClient _shepardWebcam;
        private readonly ShepardClient _shepardGame;
        private readonly WebRtcPeerConnection _peerConnectionGame;
        private readonly WebRtcPeerConnection _peerConnectionWebcam;

        /// <summary>
        /// The token is cancelled when the Streamer is disposed. Calling this after Dispose throws
        /// ObjectDisposedException, because the source is disposed then as well.
        /// </summary>
        public CancellationToken getCancellationToken()
        {
            return _cancellationTokenSource.Token;
        }
        private CancellationTokenSource _cancellationTokenSource = new CancellationTokenSource();
        private bool disposedValue = false; // To detect redundant calls

        /// <summary>
        /// primary becomes the game connection and secondary the webcam connection. From here on
        /// the Streamer disposes both. Both clients share the same handlers, so the forwarded
        /// events do not say which stream failed.
        /// </summary>
        public Streamer(WebRtcPeerConnection primary, WebRtcPeerConnection secondary)
        {
            _shepardWebcam = new ShepardClient("webcam");
            _shepardWebcam.StreamFailure += _shepard_StreamFailure;
            _shepardWebcam.ConnectionQualityEvent += _shepard_PoorConnectionQualityEvent;
            _shepardGame = new ShepardClient("game");
            _shepardGame.StreamFailure += _shepard_StreamFailure;
            _shepardGame.ConnectionQualityEvent += _shepard_PoorConnectionQualityEvent;

            _peerConnectionGame = primary;
            _peerConnectionWebcam = secondary;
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

        public string GetGameID()
        {
            return _shepardGame.GetID();
        }

        public string GetWebcamID()
        {
            return _shepardWebcam.GetID();
        }

        public async Task StartAsync(WebRtcPeerConnection.VariableBitrateConfig gameBitrateConfig,
            uint gameAudioBitrateBps, WebRtcPeerConnection.VariableBitrateConfig webcamBitrateConfig,
            uint webcamAudioBitrateBps)
        {
            // Applied before either offer is created.
            WebRtcDll.WebrtcSetH264EncoderType(Streamer.H264EncoderType);
            // Stays false on every early return and on any exception, which is what the finally
            // block checks.
            var startupCompleted = false;
            try
            {
                // The game offer must be accepted by its client before the webcam offer is made. A
                // null response from StartStream counts as failure.
                var gameOffer = await _peerConnectionGame.CreateOfferAsync();
                var shepardResponseGame =
                    await _shepardGame.StartStream(CaffeineUser.User.StageID, gameOffer);
                if (shepardResponseGame == null)
                {
                    Log.Error("Failed to get a valid response from Shepard.");
                    return;
                }
                Log.Info($"Game stream setup.  Signed Payload URLs: {shepardResponseGame.ShepardEndpoints()}");
                var webcamOffer = await _peerConnectionWebcam.CreateOfferAsync();
                var shepardResponseWebcam =
                    await _shepardWebcam.StartStream(CaffeineUser.User.StageID, webcamOffer);
                if (shepardResponseWebcam == null)
                {
                    Log.Error("Failed to get a valid response from Shepard.");
                    return;
                }
                Log.Info($"Webcam stream setup.  Signed Payload URLs: {shepardResponseWebcam.ShepardEndpoints()}");
                // Each answer is parsed, its H264 bitrates are rewritten, and the result is turned
                // back into text. That text, not the raw answer, is later applied as the remote
                // description.
                var sdpGame = new SDP(shepardResponseGame.answer);
                setVideoBitrate(sdpGame, gameBitrateConfig);
                var gameAnswerSDP = sdpGame.ToString();
                var sdpWebcam = new SDP(shepardResponseWebcam.answer);
                setVideoBitrate(sdpWebcam, webcamBitrateConfig);
                var webcamAnswerSDP = sdpWebcam.ToString();

                // Game audio is stereo with the Audio application and webcam audio is mono with
                // Speech. Speech processing is therefore enabled only on the webcam connection.
                var gameAudioChannels = 2u;
                var gameApplication = WebRtcDll.WebrtcOpusApplication.Audio;
                var webcamAudioChannels = 1u;
                var webcamApplication = WebRtcDll.WebrtcOpusApplication.Speech;
                // Per connection the order is: set the local offer, configure speech processing
                // and Opus, then set the remote answer. Game is finished before webcam begins.
                var bSetGameLocal = await _peerConnectionGame.SetLocalDescriptionAsync(gameOffer);
                if (!bSetGameLocal)
                {
                    Log.Error("_peerConnectionGame.SetLocalDescription failed with game offer.");
                    return;
                }

                _peerConnectionGame.EnableSpeechProcessing(gameApplication == WebRtcDll.WebrtcOpusApplication.Speech);
                var bForceGameOpusParameters =
                    _peerConnectionGame.ForceOpusParameters(gameAudioChannels, gameAudioBitrateBps, gameApplication);
                if (!bForceGameOpusParameters)
                {
                    Log.Error("_peerConnectionGame.ForceOpusParameters failed for game.");
                    return;
                }
                var bSetGameRemote =
                    await _peerConnectionGame.SetRemoteDescriptionAsync("answer", gameAnswerSDP);
                if (!bSetGameRemote)
                {
                    Log.Error("_peerConnectionGame.SetRemoteDescription failed with game answer.");
                    return;
                }
                var bSetWebcamLocal = await _peerConnectionWebcam.SetLocalDescriptionAsync(webcamOffer);
                if (!bSetWebcamLocal)
                {
                    Log.Error("_peerConnectionWebcam.SetLocalDescription failed with webcam offer.");
                    return;
                }

                _peerConnectionWebcam.EnableSpeechProcessing(webcamApplication ==
                                                             WebRtcDll.WebrtcOpusApplication.Speech);
                var bForceWebcamOpusParameters = _peerConnectionWebcam.ForceOpusParameters(webcamAudioChannels,
                    webcamAudioBitrateBps, webcamApplication);
                if (!bForceWebcamOpusParameters)
                {
                    Log.Error("_peerConnectionWebcam.ForceOpusParameters failed for webcam.");
                    return;
                }
                var bSetWebcamRemote =
                    await _peerConnectionWebcam.SetRemoteDescriptionAsync("answer", webcamAnswerSDP);
                if (!bSetWebcamRemote)
                {
                    Log.Error("_peerConnectionWebcam.SetRemoteDescription failed with webcam answer.");
                    return;
                }
                // Awaited only after both descriptions are set. Each candidate is copied into the
                // client's ICECandidate type, with its sdp field becoming candidate.
                var sdpGameCandidates = await _peerConnectionGame.iceCandidatesTask;
                // Count() and the foreach below both enumerate the sequence, and the array is
                // sized from the first pass.
                var gameIceCandidates = new ShepardClient.ICECandidate[sdpGameCandidates.Count()];
                var index = 0;
                foreach (var sdpCandidate in sdpGameCandidates)
                {
                    var typedCandidate = new ShepardClient.ICECandidate();
                    typedCandidate.candidate = sdpCandidate.sdp;
                    typedCandidate.sdpMid = sdpCandidate.sdpMid;
                    typedCandidate.sdpMLineIndex = sdpCandidate.sdpMLineIndex;
                    gameIceCandidates[index] = typedCandidate;
                    ++index;
                }
                var sdpWebcamCandidates = await _peerConnectionWebcam.iceCandidatesTask;
                var webcamIceCandidates = new ShepardClient.ICECandidate[sdpWebcamCandidates.Count()];
                index = 0;
                foreach (var sdpCandidate in sdpWebcamCandidates)
                {
                    var typedCandidate = new ShepardClient.ICECandidate();
                    typedCandidate.candidate = sdpCandidate.sdp;
                    typedCandidate.sdpMid = sdpCandidate.sdpMid;
                    typedCandidate.sdpMLineIndex = sdpCandidate.sdpMLineIndex;
                    webcamIceCandidates[index] = typedCandidate;
                    ++index;
                }
                // The game candidates are sent before the webcam candidates. A null result from
                // either send is treated as failure.
                var gameTrickledIce =
                    await _shepardGame.TrickleIceCandidates(CaffeineUser.User.StageID, gameIceCandidates);
                if (gameTrickledIce == null)
                {
                    Log.Error("Failed to send ICE candidate trickle to Shepard for game.");
                    return;
                }
                var webcamTrickledIce =
                    await _shepardWebcam.TrickleIceCandidates(CaffeineUser.User.StageID, webcamIceCandidates);
                if (webcamTrickledIce == null)
                {
                    Log.Error("Failed to send ICE candidate trickle to Shepard for webcam.");
                    return;
                }
                // Reached only when every step above has passed. CDNReceivingVideo is raised
                // before the heartbeats start.
                _shepard_StreamStarted();
                _shepardGame.StartHeartbeat();
                _shepardWebcam.StartHeartbeat();
                startupCompleted = true;
            }
            catch (Exception ex)
            {
                // The exception is logged and not rethrown, so the returned task completes
                // normally either way. The caller learns of the failure only through
                // CDNConnectionFailed.
                Log.Error("Streamer.StartAsync caught an exception. " + ex.ToString());
            }
            finally
            {
                if (!startupCompleted)
                {
                    CDNConnectionFailed?.Invoke();
                }
            }
        }

        /// <summary>
        /// Bit rates are converted to kbps with integer division, which truncates. For example, a
        /// maxBps of 2500000 is written as "2500", and a minBps of 999 becomes "0". The three
        /// values are written as format parameters for the H264 codec only.
        /// </summary>
        private static void setVideoBitrate(SDP sdp, WebRtcPeerConnection.VariableBitrateConfig conf)
        {
            var maxKbps = conf.maxBps / 1000;
            var minKbps = conf.minBps / 1000;
            var nextKbps = conf.nextTargetBps / 1000;
            var bitrateDict = new Dictionary<string, string>();
            bitrateDict["x-google-max-bitrate"] = maxKbps.ToString();
            bitrateDict["x-google-min-bitrate"] = minKbps.ToString();
            bitrateDict["x-google-start-bitrate"] = nextKbps.ToString();
            var type = SDP.Codec.H264;
            sdp.UpdateFormatParameters(type, bitrateDict);
        }

        private static void setAudioBitrate(SDP sdp, uint audioBitrateKbps)
        {
            sdp.SetMediaBandwidth("audio", audioBitrateKbps);
        }
        /// <summary>
        /// The disposedValue flag makes repeated calls do nothing. With disposing false, nothing is
        /// released and the object is only marked as disposed. The token source is cancelled before
        /// it is disposed, so holders of the token see the cancellation. The clients are checked
        /// for null, but the peer connections are disposed directly.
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
    }
}
