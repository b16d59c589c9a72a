/*
 * Wraps one process-wide desktop audio capture handle from BroadcastDll; Restart replaces any
 * existing capture, Shutdown releases it, and sink calls are forwarded only while a capture is
 * active.
 */
namespace caffeine
{
    using System;

    #region DesktopAudio

    public class DesktopAudio
    {
        static private IntPtr _Handle;

        static public void Restart()
        {
            // Releasing first means Restart never leaves an earlier capture active alongside the
            // new one.
            Shutdown();
            _Handle = BroadcastDll.BroadcastActivateDesktopAudioCapture();
        }

        static public void Shutdown()
        {
            if (_Handle != IntPtr.Zero)
            {
                BroadcastDll.BroadcastDeactivateDesktopAudioCapture(_Handle);
                _Handle = IntPtr.Zero;
            }
        }

        static public uint AddSink(IntPtr sink, IntPtr context)
        {
            // Without an active capture no sink is added, and 0 is returned as the ID.
            if (_Handle == IntPtr.Zero)
                return 0;
            return BroadcastDll.BroadcastAddSinkToDesktopAudioCapture(_Handle, sink, context);
        }

        static public void RemoveSink(uint sinkID)
        {
            if (_Handle == IntPtr.Zero)
                return;
            BroadcastDll.BroadcastRemoveSinkFromDesktopAudioCapture(_Handle, sinkID);
        }
    }

    #endregion
}
