/*
 * Wraps a native peer connection factory built from an audio device module and hands out managed
 * peer connections from it. A failed factory creation is only logged, leaving the handle zero.
 */
using System;

namespace caffeine
{
    internal class WebRtcPeerConnectionFactory
    {
        private IntPtr factory_ = IntPtr.Zero;

        public WebRtcPeerConnectionFactory(WebRtcDll.AudioDeviceModule module)
        {
            factory_ = WebRtcDll.WebrtcPeerConnectionFactoryCreate(module);

            if (factory_ == IntPtr.Zero)
            {
                Log.Error("Failed to create Peer Connection Factory.");
            }
        }

        public WebRtcPeerConnection CreatePeerConnection()
        {
            IntPtr pConn = WebRtcDll.WebrtcPeerConnectionFactoryCreatePeerConnection(factory_);

            if (pConn == IntPtr.Zero)
            {
                Log.Error("Failed to create default peer connection");
                // Callers must handle null when the native call returns no connection.
                return null;
            }

            return new WebRtcPeerConnection(pConn);
        }
    }
}
