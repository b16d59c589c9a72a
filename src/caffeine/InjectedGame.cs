namespace caffeine
{
    using System;
    using System.Diagnostics;
    using System.Runtime.CompilerServices;
    using System.Threading;
    using System.Windows.Threading;

    public class InjectedGame : MediaSource
    {
        /// <summary>
        /// Upper bound for AspectRatioCheckCount.
        /// </summary>
        internal const int kMaxAspectCheckCount = 4;

        internal bool Hooked { get; set; }
        internal Game SupportedGame { get; set; }
        internal int ThreadID { get; set; }
        internal Process Process { get; private set; }
        internal EventManager EventManager { get; private set; }
        internal IntPtr Handle { get; set; }
        internal IntPtr WindowHandle { get; set; }
        internal int AspectRatioCheckCount { get; set; }

        internal string GameID
        {
            get
            {
                if (SupportedGame == null)
                {
                    // Empty rather than null when no game is set, so callers can compare or format
                    // without a null check.
                    return string.Empty;
                }

                return SupportedGame.Id;
            }
        }

        private EventWaitHandle _heartbeatEvent;
        private CaffeineTimer _heartbeatTimer;
        private static TimeSpan kHeartbeatInterval = TimeSpan.FromSeconds(4.0);

        public InjectedGame(Process p, Game game, IntPtr windowHandle, int threadId)
        {
            Name = game.GameName;
            ThreadID = threadId;
            SupportedGame = game;
            WindowHandle = windowHandle;
            Process = p;

            // One event manager per game process, keyed by its process ID.
            EventManager = new EventManager(Process.Id);
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        internal void Quit()
        {
            /// bugfix for SHIP-127 
            /// It's possible that multiple threads can call this method. If a running game detector is
            /// running on the deadlock (non-UI) thread, and the user clicks Config (UI thread), this method
            /// gets called while the game is still running. The subsequent check for hard-quit (which was
            /// the main subject of the SHIP-127) gets called on the UI thread and can potentially get here
            /// before the first call completes, causing it to crash. Since we never know when this might 
            /// happen again, we need to protect this method with a lock. The hard-quit does not actually
            /// call Quit, because we can only shutdown the subset of what Quit does for hard-quit, so for
            /// the more complex Quit flow it makes sense to protect this method from re-entrance.

            _StopHeartbeat();
            // EventManager is null after a first Quit, so a second call on the same instance skips
            // the stop here.
            EventManager?.Stop();
            EventManager = null;

            if (Handle != IntPtr.Zero)
            {
                BroadcastDll.BroadcastDestroyGame(Handle);
                // Cleared so later sink, overlay and capture calls see the game as destroyed and
                // do nothing.
                Handle = IntPtr.Zero;
            }
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public void CheckConfiguration()
        {
            var guid = CaffeineStringConstant.kCaffeineEvtCheckConfiguration.FormatWithPID(Process.Id);
            // A named event built from the process ID, so the hooked game can open the same event
            // by name; AutoReset wakes one waiter per Set.
            var evt = new EventWaitHandle(false, EventResetMode.AutoReset, guid);
            evt.Set();
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public void RemoveVideoSink(uint id)
        {
            if (Handle != IntPtr.Zero)
            {
                BroadcastDll.BroadcastGameRemoveVideoSink(Handle, id);
            }
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public uint AddVideoSink(BroadcastDll.BroadcastVideoSink sink)
        {
            return AddVideoSink(sink, IntPtr.Zero);
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public uint AddVideoSink(BroadcastDll.BroadcastVideoSink sink, IntPtr context)
        {
            // the lifetime of this sink is strictly managed by the caller
            return BroadcastDll.BroadcastGameAddVideoSink(Handle, sink, context);
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public uint AddVideoSink(IntPtr sink, IntPtr context)
        {
            return BroadcastDll.BroadcastGameAddVideoSink(Handle, sink, context);
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public bool ShouldUpdateOverlay()
        {
            // Short-circuits so the native call is never made with a zero handle.
            return (Handle != IntPtr.Zero) && BroadcastDll.BroadcastShouldUpdateOverlay(Handle);
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public void OverlayReady()
        {
            if (Handle != IntPtr.Zero)
            {
                BroadcastDll.BroadcastOverlayReady(Handle);
            }
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public void StartCapture()
        {
            if (Handle != IntPtr.Zero)
            {
                // manage the heartbeat
                if (_heartbeatEvent == null)
                {
                    var guid = CaffeineStringConstant.kCaffeineEvtHeartbeat.FormatWithPID(Process.Id);
                    _heartbeatEvent = new EventWaitHandle(false, EventResetMode.AutoReset, guid);
                    // Signals the game process every 4 seconds while capturing.
                    _heartbeatTimer = CaffeineTimer.RegisterTimer(kHeartbeatInterval, _SendHeartbeat, DispatcherPriority.Normal, true, true);
                }

                BroadcastDll.BroadcastGameStartCapture(Handle);
            }
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public void StopCapture()
        {
            if (Handle != IntPtr.Zero)
            {
                _StopHeartbeat();
                BroadcastDll.BroadcastGameStopCapture(Handle);
            }
        }

        private void _StopHeartbeat()
        {
            // The event being non-null stands for both it and the timer existing, since they are
            // created and cleared together.
            if (_heartbeatEvent != null)
            {
                // The timer is invalidated before the event is disposed, so no tick is left to Set
                // a disposed handle.
                _heartbeatTimer.Invalidate();
                _heartbeatTimer = null;

                _heartbeatEvent.Dispose();
                _heartbeatEvent = null;
            }
        }

        private void _SendHeartbeat(object sender, EventArgs e)
        {
            // Runs on the timer; _StopHeartbeat invalidates the timer before clearing this event.
            _heartbeatEvent.Set();
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public void BroadcastFailed(string message = "", string subtext = "", string settings = "")
        {
            // The failure overlay is shown only while the game has a native handle.
            if (Handle != IntPtr.Zero)
            {
                InstructionOverlayWindow.BroadcastFailed(this, message, subtext, settings);
            }
        }
    }
}
