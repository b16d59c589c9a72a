using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace caffeine
{
    /// <summary>
    /// One native WebRTC peer connection: offer and answer, Opus and video bitrate settings, the
    /// ICE candidates gathered for the offer, and stats.
    /// </summary>
    public class WebRtcPeerConnection : IDisposable
    {
        public struct VariableBitrateConfig
        {
            public uint minBps;
            public uint nextTargetBps;
            public uint maxBps;
        }

        public class IceCandidate
        {
            public string sdp;
            public string sdpMid;
            public ulong sdpMLineIndex;
        }

        public IntPtr PeerConnection { get; private set; }

        private readonly List<IceCandidate> _iceCandidates = new List<IceCandidate>();
        private readonly TaskCompletionSource<IEnumerable<IceCandidate>> _iceGathered = new TaskCompletionSource<IEnumerable<IceCandidate>>();
        // Held so the native side can call it until the connection is freed.
        private readonly WebRtcDll.IceCandidateCallback _iceCandidateCallback;

        /// <summary>
        /// Completes with every candidate once gathering is done.
        /// </summary>
        public Task<IEnumerable<IceCandidate>> iceCandidatesTask => _iceGathered.Task;

        public WebRtcPeerConnection(IntPtr peerConnection)
        {
            PeerConnection = peerConnection;
            // The delegate is kept in a field before it is passed to native code. Otherwise the
            // garbage collector could free it while the native side still calls it.
            _iceCandidateCallback = _OnIceCandidate;
            WebRtcDll.WebrtcPeerConnectionSetIceCandidateCallback(PeerConnection, _iceCandidateCallback, IntPtr.Zero);
        }

        private void _OnIceCandidate(IntPtr context, string sdp, string sdpMid, int sdpMLineIndex)
        {
            // The native side may call from its own threads. The lock keeps Add from racing the
            // final snapshot.
            lock (_iceCandidates)
            {
                // A null sdp marks the end of gathering. The snapshot taken here is the result,
                // and TrySetResult ignores any later end signal. Candidates that arrive after the
                // end are still added but never returned.
                if (sdp == null)
                {
                    _iceGathered.TrySetResult(_iceCandidates.ToArray());
                }
                else
                {
                    // The cast wraps a negative index: -1 becomes 18446744073709551615.
                    _iceCandidates.Add(new IceCandidate { sdp = sdp, sdpMid = sdpMid, sdpMLineIndex = (ulong)sdpMLineIndex });
                }
            }
        }

        public Task<string> CreateOfferAsync()
        {
            // Task.Run moves the blocking native call off the caller's thread.
            return Task.Run(() => WebRtcDll.TakeString(WebRtcDll.WebrtcPeerConnectionCreateOffer(PeerConnection)));
        }

        public Task<bool> SetLocalDescriptionAsync(string sdp)
        {
            // The description is always set with type "offer", so the sdp passed here must be an
            // offer, such as the one from CreateOfferAsync.
            return Task.Run(() => WebRtcDll.WebrtcPeerConnectionSetLocalDescription(PeerConnection, "offer", sdp));
        }

        public Task<bool> SetRemoteDescriptionAsync(string type, string sdp)
        {
            return Task.Run(() => WebRtcDll.WebrtcPeerConnectionSetRemoteDescription(PeerConnection, type, sdp));
        }

        public void EnableSpeechProcessing(bool enable)
        {
            WebRtcDll.WebrtcPeerConnectionEnableSpeechProcessing(PeerConnection, enable);
        }

        public bool ForceOpusParameters(uint channels, uint bitrateBps, WebRtcDll.WebrtcOpusApplication application)
        {
            return WebRtcDll.WebrtcPeerConnectionForceOpusParameters(PeerConnection, channels, bitrateBps, application);
        }

        public void UpdateVideoBitrate(VariableBitrateConfig config)
        {
            WebRtcDll.WebrtcPeerConnectionUpdateVideoBitrate(PeerConnection, config.minBps, config.nextTargetBps, config.maxBps);
        }

        public void SelectExternalVideoSource(WebRtcExternalVideoSource source)
        {
            WebRtcDll.WebrtcPeerConnectionSelectExternalVideoSource(PeerConnection, source.getInternalPtr());
        }

        public Task<string> GetStatsJsonAsync()
        {
            return Task.Run(() => WebRtcDll.TakeString(WebRtcDll.WebrtcPeerConnectionGetStatsJson(PeerConnection)));
        }

        public void Dispose()
        {
            // The pointer is zeroed after it is freed, so a second Dispose does nothing.
            if (PeerConnection != IntPtr.Zero)
            {
                WebRtcDll.WebrtcPeerConnectionFree(PeerConnection);
                PeerConnection = IntPtr.Zero;
            }
        }
    }
}
