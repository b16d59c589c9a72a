using System;
using System.Runtime.InteropServices;

namespace caffeine
{
    /// <summary>
    /// P/Invoke surface of the native WebRTC library (peer connections, Opus and H.264 settings,
    /// the sink adapters that feed captured frames and audio into a connection). Cdecl, like
    /// BroadcastDll; strings the library returns are freed with WebrtcFreeString.
    /// </summary>
    public class WebRtcDll
    {
        private const string DllName = "caffeine-webrtc.dll";

        /// <summary>
        /// Passed to native code as int: Audio is unconstrained music/game audio, Speech is voice.
        /// </summary>
        public enum WebrtcOpusApplication
        {
            Audio,
            Speech
        }

        public enum AudioDeviceModule
        {
            External
        }

        public delegate void IceCandidateCallback(IntPtr context, [MarshalAs(UnmanagedType.LPStr)] string sdp, [MarshalAs(UnmanagedType.LPStr)] string sdpMid, int sdpMLineIndex);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern void WebrtcSetH264EncoderType([MarshalAs(UnmanagedType.LPStr)] string encoderType);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr WebrtcVideoSinkAdapterPtr();

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr WebrtcAudioSinkAdapterPtr();

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr WebrtcExternalVideoSourceCreate();

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern void WebrtcExternalVideoSourceFree(IntPtr source);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr WebrtcPeerConnectionFactoryCreate(AudioDeviceModule module);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr WebrtcPeerConnectionFactoryCreatePeerConnection(IntPtr factory);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern void WebrtcPeerConnectionFree(IntPtr peerConnection);

        /// <summary>
        /// The callback is called once per gathered candidate and once with a null sdp when
        /// gathering is complete; the delegate must be kept alive until then.
        /// </summary>
        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern void WebrtcPeerConnectionSetIceCandidateCallback(IntPtr peerConnection, IceCandidateCallback callback, IntPtr context);

        /// <summary>Blocks until the offer is made; returns a string to free, or zero.</summary>
        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr WebrtcPeerConnectionCreateOffer(IntPtr peerConnection);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool WebrtcPeerConnectionSetLocalDescription(IntPtr peerConnection, [MarshalAs(UnmanagedType.LPStr)] string type, [MarshalAs(UnmanagedType.LPStr)] string sdp);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool WebrtcPeerConnectionSetRemoteDescription(IntPtr peerConnection, [MarshalAs(UnmanagedType.LPStr)] string type, [MarshalAs(UnmanagedType.LPStr)] string sdp);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern void WebrtcPeerConnectionEnableSpeechProcessing(IntPtr peerConnection, bool enable);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool WebrtcPeerConnectionForceOpusParameters(IntPtr peerConnection, uint channels, uint bitrateBps, WebrtcOpusApplication application);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern void WebrtcPeerConnectionUpdateVideoBitrate(IntPtr peerConnection, uint minBps, uint nextTargetBps, uint maxBps);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern void WebrtcPeerConnectionSelectExternalVideoSource(IntPtr peerConnection, IntPtr source);

        /// <summary>Blocks until the stats report is ready; returns a JSON string to free, or zero.</summary>
        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr WebrtcPeerConnectionGetStatsJson(IntPtr peerConnection);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern void WebrtcFreeString(IntPtr str);

        /// <summary>
        /// Copies and frees a string returned by the library.
        /// </summary>
        public static string TakeString(IntPtr str)
        {
            if (str == IntPtr.Zero)
            {
                return null;
            }
            string result = Marshal.PtrToStringAnsi(str);
            WebrtcFreeString(str);
            return result;
        }
    }
}
