/*
 * Drives the broadcast lifecycle through one static state machine: public calls and device,
 * streamer and stage callbacks become BroadcastEvent values, and handlers registered in the static
 * constructor do the side effects and return the next BroadcastState. A start goes from Idle
 * through an optional game configuration check, stage setup and CDN connection to
 * InitializingBroadcast, where a grabbed frame triggers the Broadcast update that takes it online.
 * Two WebRTC peer connections carry the streams: the primary takes game video and desktop audio,
 * the secondary takes camera video and microphone audio, and their fixed bitrates swap when a game
 * joins or leaves. When no game or camera feeds a video sink, native frame generators pumped by a
 * one-second timer feed it instead. Stop, failure and takeover paths end in _Reset, which tears
 * everything down and returns the machine to Idle.
 */
using solrarel;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Runtime.Serialization.Json;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

namespace caffeine
{
    public class BroadcastManager
    {
        /// <summary>
        /// Guards _videoFrame, _cameraFrame and _sendFrameTimer, which StartGeneratingFrames,
        /// StopGeneratingFrames and the timer callback _SendFrame all touch; new code that reads or
        /// writes those three fields should take this lock too.
        /// </summary>
        private static object _lock = new object();
        /// <summary>
        /// Native frame generator handle that feeds the primary connection's game video sink while
        /// no game is captured; IntPtr.Zero means there is none. StartGeneratingFrames writes it
        /// through its ref parameter and StopGeneratingFrames clears it.
        /// </summary>
        private static IntPtr _videoFrame = IntPtr.Zero;
        /// <summary>
        /// Native frame generator handle that feeds the secondary connection's camera sink while no
        /// camera is attached; _ConfigureCamera creates it at 128 by 72. IntPtr.Zero means there is
        /// none.
        /// </summary>
        private static IntPtr _cameraFrame = IntPtr.Zero;
        /// <summary>
        /// One timer shared by both generators. StartGeneratingFrames creates it while it is null,
        /// and StopGeneratingFrames invalidates it once both handles are zero.
        /// </summary>
        private static CaffeineTimer _sendFrameTimer;
        private static TimeSpan kSendFrameInterval = TimeSpan.FromSeconds(1);
        private static TimeSpan kEvaluateQualityInterval = TimeSpan.FromSeconds(3);
        private static TimeSpan kMetricsInterval = TimeSpan.FromSeconds(10);
        /// <summary>
        /// Earliest time _WebrtcMetricsTimerFired may send the next Megaman.WebRtcStats event.
        /// MinValue lets the first successful stats read send at once.
        /// </summary>
        private static DateTime _webrtcEventNextSendTime = DateTime.MinValue;
        private static readonly TimeSpan _webrtcEventInterval = TimeSpan.FromSeconds(3);

        public delegate void StateMachineDidBecomeIdleDelegate(object sender);
        public static event StateMachineDidBecomeIdleDelegate StateMachineDidBecomeIdle;
        
        /// <summary>
        /// Replaces any generator already in frameObject with a new one at the given resolution
        /// that pushes frames to fnPtr with context, then makes sure the send timer runs. Callers
        /// pass _videoFrame or _cameraFrame by ref, so the new handle lands straight in the field
        /// that _SendFrame polls. The return value uint.MaxValue is stored by callers as their sink
        /// ID. The removal paths compare against uint.MaxValue to tell a generator from a real
        /// device or game sink, so the two must stay in step.
        /// </summary>
        public static uint StartGeneratingFrames(Resolution resolution, IntPtr fnPtr, IntPtr context, ref IntPtr frameObject)
        {
            lock (_lock)
            {
                if (frameObject != IntPtr.Zero)
                {
                    StopGeneratingFrames(frameObject);
                    BroadcastDll.BroadcastDeleteFrameGenerator(frameObject);
                }
                frameObject = BroadcastDll.BroadcastNewFrameGenerator(resolution.Width, resolution.Height, fnPtr, context);
                if (_sendFrameTimer == null)
                {
                    // The timer is created only once. The direct _SendFrame call pushes a frame at
                    // once instead of waiting for the first one-second tick. The sender argument
                    // is not read by _SendFrame.
                    _sendFrameTimer = CaffeineTimer.RegisterTimer(kSendFrameInterval, new EventHandler(_SendFrame), DispatcherPriority.Normal, true, true);
                    _SendFrame(Broadcast, EventArgs.Empty);
                }
                return uint.MaxValue;
            }
        }

        /// <summary>
        /// Deletes the given generator and clears whichever static handle it matches. It then stops
        /// the shared timer when neither handle is left. frameObject is passed by value, so only
        /// the comparisons against the fields reset them. With IntPtr.Zero nothing is deleted, but
        /// the timer check still runs.
        /// </summary>
        public static void StopGeneratingFrames(IntPtr frameObject)
        {
            lock (_lock)
            {
                if (frameObject != IntPtr.Zero)
                {
                    BroadcastDll.BroadcastDeleteFrameGenerator(frameObject);

                    if (frameObject == _videoFrame)
                    {
                        _videoFrame = IntPtr.Zero;
                    }
                    else if (frameObject == _cameraFrame)
                    {
                        _cameraFrame = IntPtr.Zero;
                    }
                }
                // Both generators share the timer, so it stops only when both handles are zero.
                // For example, stopping the camera generator while the game generator still runs
                // leaves the timer ticking.
                if (_cameraFrame == IntPtr.Zero && _videoFrame == IntPtr.Zero && _sendFrameTimer != null)
                {
                    _sendFrameTimer.Invalidate();
                    _sendFrameTimer = null;
                }
            }
        }

        /// <summary>
        /// Timer callback that asks each live generator for one frame. It holds _lock so
        /// StopGeneratingFrames cannot delete a generator during the call. With kSendFrameInterval
        /// at one second, generated video runs at about one frame per second.
        /// </summary>
        private static void _SendFrame(object sender, EventArgs e)
        {
            lock (_lock)
            {
                if (_videoFrame != IntPtr.Zero)
                {
                    BroadcastDll.BroadcastGenerateFrame(_videoFrame);
                }
                if (_cameraFrame != IntPtr.Zero)
                {
                    BroadcastDll.BroadcastGenerateFrame(_cameraFrame);
                }
            }
        }

        /// <summary>
        /// Metrics timer callback, registered by _InitializePeerConnections at kMetricsInterval
        /// (ten seconds) after both peer connections exist. It requests stats JSON from both
        /// connections at once and passes them with the stage ID to BroadcastMetrics.SendAsync. The
        /// same data also feeds the throttled Megaman event.
        /// </summary>
        private static void _WebrtcMetricsTimerFired(object sender, EventArgs e)
        {
            var primaryStatsTask = _primaryPeerConnection.GetStatsJsonAsync();
            var secondaryStatsTask = _secondaryPeerConnection.GetStatsJsonAsync();
            // Blocks the calling thread for at most 1000 ms. On timeout nothing is sent and only a
            // debug line is logged. Result is read only after WaitAll has reported both tasks
            // complete, so reading it does not wait any further.
            if (Task.WaitAll(new Task[] { primaryStatsTask, secondaryStatsTask }, 1000))
            {
                string primaryStats = primaryStatsTask.Result;
                string secondaryStats = secondaryStatsTask.Result;
                BroadcastMetrics.SendAsync(primaryStats, secondaryStats, CaffeineUser.User.StageID);

                var now = DateTime.Now;
                // Throttles the Megaman event to one per _webrtcEventInterval. A send at time T
                // sets the next allowed time to T plus three seconds. A tick ten seconds later
                // passes the check, while any call before T plus three seconds is skipped.
                if (_webrtcEventNextSendTime <= now)
                {
                    Megaman.WebRtcStats(primaryStats, secondaryStats);
                    _webrtcEventNextSendTime = now + _webrtcEventInterval;
                }
            }
            else
            {
                Log.Debug("Timeout getting webrtc metrics");
            }
        }


        /// <summary>
        /// Shared Broadcast model. This class writes its game, image and state properties and calls
        /// UpdateAsync on it. Its StartGameCapture and StopGameCapture events are hooked in the
        /// static constructor.
        /// </summary>
        public static Broadcast Broadcast { get; private set; } = new Broadcast();
        /// <summary>
        /// The machine starts in Idle. Every public entry point and every callback in this class
        /// changes state only through ProcessEvent on it.
        /// </summary>
        private static StateMachine<BroadcastState, BroadcastEvent, MediaSource> _StateMachine { get; set; } = new StateMachine<BroadcastState, BroadcastEvent, MediaSource>("Broadcast", BroadcastState.Idle, false);
        /// <summary>
        /// True from SystemInformationReportStarting until SystemInformationReportComplete. While
        /// it is set, _StartBroadcast refuses to start and shows a warning.
        /// </summary>
        private static bool SystemGatheringData { get; set; }

        /// <summary>
        /// Sink ID of the camera on the secondary connection. 0 means no sink, uint.MaxValue means
        /// the 128 by 72 generator, and any other value is a real camera sink.
        /// </summary>
        private static uint _WebRtcCameraSinkID { get; set; }
        private static WebRtcExternalVideoSource _WebRtcCameraSink { get; set; }
        private static uint _WebRtcMicSinkID { get; set; }
        /// <summary>
        /// Carries camera video and microphone audio. It is set by _InitializePeerConnections and
        /// nulled by EndStream. _StartBroadcast treats a non-null value as a stream that was never
        /// torn down.
        /// </summary>
        private static WebRtcPeerConnection _secondaryPeerConnection { get; set; }
        /// <summary>
        /// Sink ID feeding _WebRtcGameVideoSink. 0 means none, uint.MaxValue means the
        /// HighResolution generator from _AddSinksToGame(null), and any other value is a sink on
        /// the captured game.
        /// </summary>
        private static uint _GameVideoSinkID { get; set; }
        private static WebRtcExternalVideoSource _WebRtcGameVideoSink { get; set; }
        /// <summary>
        /// Carries game video, or generated frames when no game is captured, plus desktop audio. It
        /// gets the high bitrate while a game is captured and the low one otherwise.
        /// </summary>
        private static WebRtcPeerConnection _primaryPeerConnection { get; set; }
        private static bool _PrimaryPeerConnectionExternalSourcesSet { get; set; }
        /// <summary>
        /// Stage for the current stream. It is created in _BroadcastConfigurationOK and torn down
        /// and nulled by _Reset and EndStream. Handlers check it for null before touching feeds,
        /// because device and game events can arrive before it exists or after it is gone.
        /// </summary>
        public static CursedStageState CursedStageState { get; set; }
        /// <summary>
        /// Feed IDs returned by CursedStageState.AddFeed. They stay valid only while
        /// CursedStageState is non-null and are cleared together with it.
        /// </summary>
        public static string GameFeedId { get; private set; }
        public static string CameraFeedId { get; private set; }
        /// <summary>
        /// Fixed-rate bitrate configs, because min, max and next target are set equal. The static
        /// constructor sets them. _ConnectToCDN rewrites the high one for each stream from the
        /// encoder settings.
        /// </summary>
        private static WebRtcPeerConnection.VariableBitrateConfig _lowBandwidth;
        private static WebRtcPeerConnection.VariableBitrateConfig _highBandwidth;

        /// <summary>
        /// Fallback used when SystemInfo.GetEncoderSettings returns null, and for the bitrate when
        /// the returned setting has none.
        /// </summary>
        private static EncoderSetting _defaultEncoderSetting;

        /// <summary>
        /// Linked to the application cancellation token in _BroadcastConfigurationOK. It is
        /// cancelled, disposed and nulled in _Reset.
        /// </summary>
        private static CancellationTokenSource _cts;

        // A pointer to a GenerateFrame object used to intercept frames. This gets allocated
        // whenever someone wants to attach a sink to a media source and we need to intercept
        // frames to do previews, lobby cards, etc
        private static UInt32 _frameGrabID;

        // Frame grab ID for the camera if we don't have a game attached
        private static UInt32 _cameraGrabID;

        // Delegate that will be called whenever BroadcastDll._frameGrabSink has an image
        private static BroadcastDll.BroadcastVideoSink _frameGrabSink = _FrameGrab;

        /// <summary>
        /// Created per stream in _ConnectToCDN. EndStream disposes it under _reyesStreamerLock.
        /// </summary>
        private static ReyesStreamer _reyesStreamer;
        private static object _reyesStreamerLock = new object();
        /// <summary>
        /// Shared by the start, tweet and share debouncers below.
        /// </summary>
        private static readonly TimeSpan kDebounceInterval = TimeSpan.FromSeconds(5);

        // Timers and timer events
        private static CaffeineTimer _webrtcMetricsTimer;

        /// <summary>
        /// StartBroadcast and StartStreamingGameWithPID both check this debouncer, so a press on
        /// either entry point gates the other as well.
        /// </summary>
        private static Debouncer _startDebouncer = new Debouncer(kDebounceInterval);
        private static Debouncer _twitterDebouncer = new Debouncer(kDebounceInterval);
        private static Debouncer _facebookDebouncer = new Debouncer(kDebounceInterval);

        /// <summary>
        /// Time _FrameGrab last built an image. MinValue makes the first valid frame always get
        /// converted.
        /// </summary>
        private static DateTime _frameGrabTime = DateTime.MinValue;

        #region Constructor
        /// <summary>
        /// Runs before any member of the class is first used. It wires the whole transition table:
        /// each registration maps a state and event pair to a handler that returns the state to
        /// move to. Handlers that return _StateMachine.CurrentState leave the state unchanged. It
        /// also hooks the Broadcast, SystemInfo and BroadcastProperties events and sets the fixed
        /// bitrates.
        /// </summary>
        static BroadcastManager()
        {
            Broadcast.StartGameCapture += OnStartGameCapture;
            Broadcast.StopGameCapture += OnStopGameCapture;

            // Both start events run _StartBroadcast from Idle. In Broadcasting, StartGameBroadcast
            // instead tries to add a game to a camera-only stream.
            _StateMachine.RegisterStateTransitionHandler(BroadcastState.Idle, BroadcastEvent.StartBroadcast, _StartBroadcast);
            _StateMachine.RegisterStateTransitionHandler(BroadcastState.Idle, BroadcastEvent.StartGameBroadcast, _StartBroadcast);
            _StateMachine.RegisterStateTransitionHandler(BroadcastState.Broadcasting, BroadcastEvent.StartGameBroadcast, _AddGameToBroadcast);
            // Configuration results are registered only for the two checking states. A
            // ConfigurationOK or AspectRatioUnsupported event in any other state has no handler
            // among these registrations.
            _StateMachine.RegisterStateTransitionHandler(BroadcastState.CheckingGameConfiguration, BroadcastEvent.ConfigurationOK, _BroadcastConfigurationOK);
            _StateMachine.RegisterStateTransitionHandler(BroadcastState.CheckingGameConfiguration, BroadcastEvent.AspectRatioUnsupported, _CantStartBroadcastWithAspectRatio);
            _StateMachine.RegisterStateTransitionHandler(BroadcastState.CheckingGameConfigurationWhileBroadcasting, BroadcastEvent.ConfigurationOK, _AddValidatedGameToBroadcast);
            _StateMachine.RegisterStateTransitionHandler(BroadcastState.CheckingGameConfigurationWhileBroadcasting, BroadcastEvent.AspectRatioUnsupported, _CantAddGameWithIncorrectAspectRatio);
            // Stop, takeover and Reset are registered without a state, unlike the rest. All of
            // them lead to _Reset.
            _StateMachine.RegisterDefaultStateTransitionHandler(BroadcastEvent.StopGameBroadcast, _StopGameBroadcastAndReset);
            _StateMachine.RegisterDefaultStateTransitionHandler(BroadcastEvent.StopBroadcast, _StopGameBroadcastAndReset);
            _StateMachine.RegisterDefaultStateTransitionHandler(BroadcastEvent.StreamTakeover, _StreamTakeOver);
            // Device changes are handled the same way in both live states. They update the stage
            // capabilities and move the WebRTC sinks between real devices and generators.
            _StateMachine.RegisterStateTransitionHandler(BroadcastState.Broadcasting, BroadcastEvent.CameraWillDeactivate, _CameraDeactivated);
            _StateMachine.RegisterStateTransitionHandler(BroadcastState.Broadcasting, BroadcastEvent.CameraDidActivate, _CameraActivated);
            _StateMachine.RegisterStateTransitionHandler(BroadcastState.Broadcasting, BroadcastEvent.MicrophoneWillDeactivate, _MicrophoneDeactivated);
            _StateMachine.RegisterStateTransitionHandler(BroadcastState.Broadcasting, BroadcastEvent.MicrophoneDidActivate, _MicrophoneActivated);
            _StateMachine.RegisterStateTransitionHandler(BroadcastState.BroadcastingWithGame, BroadcastEvent.CameraWillDeactivate, _CameraDeactivated);
            _StateMachine.RegisterStateTransitionHandler(BroadcastState.BroadcastingWithGame, BroadcastEvent.CameraDidActivate, _CameraActivated);
            _StateMachine.RegisterStateTransitionHandler(BroadcastState.BroadcastingWithGame, BroadcastEvent.MicrophoneWillDeactivate, _MicrophoneDeactivated);
            _StateMachine.RegisterStateTransitionHandler(BroadcastState.BroadcastingWithGame, BroadcastEvent.MicrophoneDidActivate, _MicrophoneActivated);
            _StateMachine.RegisterStateTransitionHandler(BroadcastState.Broadcasting, BroadcastEvent.ImageUploadSucceeded, _UpdateRoadhog);
            _StateMachine.RegisterStateTransitionHandler(BroadcastState.Broadcasting, BroadcastEvent.ImageUploadFailed, _UpdateRoadhog);
            _StateMachine.RegisterStateTransitionHandler(BroadcastState.BroadcastingWithGame, BroadcastEvent.ImageUploadSucceeded, _UpdateRoadhog);
            _StateMachine.RegisterStateTransitionHandler(BroadcastState.BroadcastingWithGame, BroadcastEvent.ImageUploadFailed, _UpdateRoadhog);
            // CDNActive, raised by _streamer_CDNReceivingVideo, moves the start on to
            // _InitializeBroadcast. Each of the three CDN failure events here goes to
            // _BroadcastFailed.
            _StateMachine.RegisterStateTransitionHandler(BroadcastState.ConnectingToCDN, BroadcastEvent.CDNActive, _InitializeBroadcast);
            _StateMachine.RegisterStateTransitionHandler(BroadcastState.ConnectingToCDN, BroadcastEvent.CDNInactive, _BroadcastFailed);
            _StateMachine.RegisterStateTransitionHandler(BroadcastState.ConnectingToCDN, BroadcastEvent.CDNEndpointDied, _BroadcastFailed);
            _StateMachine.RegisterStateTransitionHandler(BroadcastState.ConnectingToCDN, BroadcastEvent.CDNOutOfCapacity, _BroadcastFailed);
            // In InitializingBroadcast, BroadcastOnline comes from the Broadcast.UpdateAsync
            // success callback started in _InitializeBroadcast or _FrameGrab.
            _StateMachine.RegisterStateTransitionHandler(BroadcastState.InitializingBroadcast, BroadcastEvent.BroadcastOnline, _BroadcastOnline);
            _StateMachine.RegisterStateTransitionHandler(BroadcastState.InitializingBroadcast, BroadcastEvent.BroadcastOnlineFailed, _BroadcastFailed);
            _StateMachine.RegisterStateTransitionHandler(BroadcastState.InitializingBroadcast, BroadcastEvent.CDNEndpointDied, _BroadcastFailed);
            // A hooked or foregrounded game shows a prompt in Idle and starts a game check in
            // Broadcasting. In BroadcastingWithGame it only updates which game is shown in front.
            _StateMachine.RegisterStateTransitionHandler(BroadcastState.Idle, BroadcastEvent.GameHooked, _GameHooked);
            _StateMachine.RegisterStateTransitionHandler(BroadcastState.Broadcasting, BroadcastEvent.GameHooked, _AddGameToBroadcast);
            _StateMachine.RegisterStateTransitionHandler(BroadcastState.BroadcastingWithGame, BroadcastEvent.GameHooked, _CheckForegroundGame);
            _StateMachine.RegisterStateTransitionHandler(BroadcastState.Idle, BroadcastEvent.GameCameForward, _GameCameForward);
            _StateMachine.RegisterStateTransitionHandler(BroadcastState.Broadcasting, BroadcastEvent.GameCameForward, _AddGameToBroadcast);
            _StateMachine.RegisterStateTransitionHandler(BroadcastState.BroadcastingWithGame, BroadcastEvent.GameCameForward, _CheckForegroundGame);
            _StateMachine.RegisterStateTransitionHandler(BroadcastState.BroadcastingWithGame, BroadcastEvent.GameQuit, _GameQuit);
            _StateMachine.RegisterStateTransitionHandler(BroadcastState.Broadcasting, BroadcastEvent.CDNEndpointDied, _BroadcastFailed);
            _StateMachine.RegisterStateTransitionHandler(BroadcastState.BroadcastingWithGame, BroadcastEvent.CDNEndpointDied, _BroadcastFailed);
            _StateMachine.RegisterDefaultStateTransitionHandler(BroadcastEvent.Reset, _Reset);
            // ResetComplete moves straight to Idle with no handler. Entering Idle then runs
            // _StateMachineDidBecomeIdle, which raises StateMachineDidBecomeIdle.
            _StateMachine.RegisterDefaultStateTransition(BroadcastEvent.ResetComplete, BroadcastState.Idle);
            _StateMachine.RegisterNotificationHandlerForState(BroadcastState.Idle, _StateMachineDidBecomeIdle);

            // Listen for the main window to close
            _StateMachine.RegisterStateTransitionHandler(BroadcastState.Broadcasting, BroadcastEvent.MainWindowClosing, _MainWindowClosingWhenBroadcasting);
            _StateMachine.RegisterStateTransitionHandler(BroadcastState.BroadcastingWithGame, BroadcastEvent.MainWindowClosing, _MainWindowClosingWhenBroadcasting);

            //Hook into events so we know when to use our stored connectivity results
            SystemInfo.SystemInformationReportStarting += SystemInfo_SystemInformationReportStarting;
            SystemInfo.SystemInformationReportComplete += SystemInfo_SystemInformationReportComplete;

            BroadcastProperties.BroadcastNameDidChange += BroadcastProperties_BroadcastNameDidChange;

            // Low is 300 * 1000 = 300,000 bps and high is 2000 * 1000 = 2,000,000 bps. Each has
            // min and next target equal to max, so the rate stays fixed. The default encoder takes
            // the high max as its bitrate, so the fallback in _ConnectToCDN is also 2,000,000.
            _lowBandwidth.maxBps = 300 * 1000;
            _lowBandwidth.minBps = _lowBandwidth.maxBps;
            _lowBandwidth.nextTargetBps = _lowBandwidth.maxBps;
            _highBandwidth.maxBps = 2000 * 1000;
            _highBandwidth.minBps = _highBandwidth.maxBps;
            _highBandwidth.nextTargetBps = _highBandwidth.maxBps;
            _defaultEncoderSetting = new EncoderSetting
            {
                encoderType = "default",
                videoSettings = new VideoSetting
                {
                    width = 1280,
                    height = 720,
                    bitrate = _highBandwidth.maxBps,
                    framerate = 30
                }
            };
        }

        /// <summary>
        /// Any broadcast name change pushes a Broadcast update, whatever the current state.
        /// </summary>
        private static void BroadcastProperties_BroadcastNameDidChange(string broadcastName)
        {
            Broadcast.UpdateAsync();
        }
        #endregion

        #region Events
        public delegate void BroadcastStateChangedEvent();
        #endregion

        #region Public API
        public static event BroadcastStateChangedEvent Online;
        public static event BroadcastStateChangedEvent Offline;

        /// <summary>
        /// The three public game notifications only forward to the state machine. What happens
        /// depends on the current state, as registered in the static constructor.
        /// </summary>
        public static void GameCameForward(InjectedGame application)
        {
            _StateMachine.ProcessEvent(BroadcastEvent.GameCameForward, application);
        }

        public static void GameHooked(InjectedGame application)
        {
            _StateMachine.ProcessEvent(BroadcastEvent.GameHooked, application);
        }

        public static void GameQuit(InjectedGame application)
        {
            _StateMachine.ProcessEvent(BroadcastEvent.GameQuit, application);
        }
        #endregion

        #region Callbacks
        /// <summary>
        /// Together with the handler below, it keeps SystemGatheringData true for the whole time a
        /// system information report runs.
        /// </summary>
        private static void SystemInfo_SystemInformationReportComplete(object sender, EventArgs e)
        {
            SystemGatheringData = false;
        }

        private static void SystemInfo_SystemInformationReportStarting(object sender, EventArgs e)
        {
            SystemGatheringData = true;
        }

        /// <summary>
        /// StartStreamingGameWithPID reads this to decide whether to run the version check before a
        /// game start.
        /// </summary>
        public static bool IsIdle => _StateMachine.CurrentState == BroadcastState.Idle;

        private static void _StateMachineDidBecomeIdle(BroadcastState from, BroadcastState to)
        {
            StateMachineDidBecomeIdle?.Invoke(_StateMachine);
        }
        #endregion

        /// <summary>
        /// In Idle, a hooked game only gets the ready-to-broadcast overlay. A src that is not an
        /// InjectedGame is ignored, and the state is left as it is.
        /// </summary>
        private static BroadcastState _GameHooked(BroadcastEvent evt, MediaSource src)
        {
            var game = src as InjectedGame;
            if (game != null)
            {
                InstructionOverlayWindow.ReadyToBroadcast(game);
            }

            return _StateMachine.CurrentState;
        }

        private static BroadcastState _GameCameForward(BroadcastEvent evt, MediaSource src)
        {
            var game = src as InjectedGame;
            if (game != null)
            {
                InstructionOverlayWindow.ReadyToBroadcast(game);
            }

            return _StateMachine.CurrentState;
        }

        /// <summary>
        /// Changes the foreground game only when the captured game is capture software. Example:
        /// the captured game has IsCaptureSoftware set and Id A, and a game with Id B comes forward
        /// while the foreground is empty. B differs from A and from the foreground, so it becomes
        /// the foreground. A second event for B is skipped because B is already the foreground. If
        /// either supported game is null, nothing changes.
        /// </summary>
        private static BroadcastState _CheckForegroundGame(BroadcastEvent evt, MediaSource src)
        {
            var broadcastSupportedGame = Broadcast.CapturedGame?.SupportedGame; // e.g. Minecraft
            var injectedGame = src as InjectedGame;

            var newForegroundSupportedGame = injectedGame?.SupportedGame;

            if (newForegroundSupportedGame != null && broadcastSupportedGame != null && broadcastSupportedGame.IsCaptureSoftware && newForegroundSupportedGame.Id != broadcastSupportedGame.Id && newForegroundSupportedGame.Id != Broadcast.ForegroundGame?.Id)
            {
                _UpdateForegroundGame(newForegroundSupportedGame);
            }

            return _StateMachine.CurrentState;
        }

        /// <summary>
        /// Stores the foreground game, pushes a Broadcast update, and points the stage's game feed
        /// at the new game. The feed's game ID falls back from game.Id to the captured game's
        /// GameID and then to an empty string. So passing null, as _GameQuit does, reverts the feed
        /// to the captured game.
        /// </summary>
        private static void _UpdateForegroundGame(Game game)
        {
            Broadcast.ForegroundGame = game;
            Broadcast.UpdateAsync();

            if (CursedStageState != null)
            {
                CursedStageState.SetGameIDToFeed(GameFeedId, game?.Id ?? Broadcast.CapturedGame?.GameID ?? "");
                CursedStageState.Send();
            }
        }

        /// <summary>
        /// Runs after each image upload outcome in the live states. It refreshes the Broadcast
        /// record and leaves the state unchanged.
        /// </summary>
        private static BroadcastState _UpdateRoadhog(BroadcastEvent evt, MediaSource src)
        {
            Broadcast.UpdateAsync();
            return _StateMachine.CurrentState;
        }

        /// <summary>
        /// Reached from InitializingBroadcast. It announces the stream in the game overlay, or with
        /// a plain notification when there is no game. It raises Online on the UI thread, marks the
        /// stage live and starts its heartbeat, and starts reaction processing. The next state
        /// depends on whether src is a game.
        /// </summary>
        private static BroadcastState _BroadcastOnline(BroadcastEvent evt, MediaSource src)
        {
            var game = src as InjectedGame;
            // Display an alert that the broadcast has successfully started
            if (game != null)
            {
                InstructionOverlayWindow.Online(game);
            }
            else
            {
                NotificationWindow.Live();
            }

            // Dispatcher.Invoke is synchronous, so Online handlers finish on the UI thread before
            // the stage is marked live and reactions start.
            Application.Current.Dispatcher.Invoke(() => {
                BroadcastManager.Online?.Invoke();
            });

            if (CursedStageState != null)
            {
                CursedStageState.PayloadInfo.IsLive = true;
                Broadcast.State = "ONLINE";
                CursedStageState.StartHeartBeat();
            }

            ReactionWindowSource.StartProcessingReactions();

            if (game != null)
            {
                return BroadcastState.BroadcastingWithGame;
            }
            else
            {
                return BroadcastState.Broadcasting;
            }
        }

        /// <summary>
        /// Closing the main window while live does not stop the stream. The user only gets a notice
        /// that the broadcast continues.
        /// </summary>
        private static BroadcastState _MainWindowClosingWhenBroadcasting(BroadcastEvent evt, MediaSource src)
        {
            NotificationWindow.StillLiveNoWindow();

            return _StateMachine.CurrentState;
        }

        /// <summary>
        /// Shared handler for CDN and initialization failures. It returns BroadcastFailed without
        /// waiting for the deferred block. That block ends the stream, shows an alert worded by
        /// event, and then raises Reset, which goes through _Reset back to Idle.
        /// </summary>
        private static BroadcastState _BroadcastFailed(BroadcastEvent evt, MediaSource src)
        {
            var game = src as InjectedGame;

            ThreadUtilities.Defer(() =>
            {
                // Kill / Shutdown any open connections
                EndStream();

                // Display an alert that the broadcast failed to start
                Application.Current.Dispatcher.Invoke(() =>
                {
                    string title = string.Empty;
                    string message = string.Empty;
                    // Maps each failure event to a title, a subtext and a Megaman report. Any
                    // other event gets the generic failure text and an error log.
                    switch (evt)
                    {
                        case BroadcastEvent.CDNInactive:
                            title = Properties.Resources.FailedBroadcastCDNMessage;
                            message = Properties.Resources.FailedBroadcastCDNSubText;
                            Megaman.CdnConnectionFailed();
                            break;
                        case BroadcastEvent.CDNEndpointDied:
                            title = Properties.Resources.FailedBroadcastCDNMessage;
                            message = Properties.Resources.FailedBroadcastMessage;
                            Megaman.CdnConnectionLost();
                            break;
                        case BroadcastEvent.CDNOutOfCapacity:
                            title = Properties.Resources.FailedOutOfCapacityCDNMessage;
                            message = Properties.Resources.FailedOutOfCapacityCDNSubText;
                            Megaman.CdnOutOfCapacity();
                            break;
                        case BroadcastEvent.JanusSlowLink:
                            title = Properties.Resources.FailedBroadcastNetworkIssueMessage;
                            message = Properties.Resources.FailedBroadcastNetworkIssueSubtext;
                            Megaman.JanusSlowLink();
                            break;
                        default:
                            Log.Error($"Unexpected state machine event {evt} in broadcast failed.");
                            title = Properties.Resources.FailedBroadcastTitle;
                            message = Properties.Resources.FailedBroadcastMessage;
                            break;
                    }

                    if (game != null)
                    {
                        InstructionOverlayWindow.BroadcastFailed(game, title, message);
                    }
                    else
                    {
                        NotificationWindow.BroadcastFailed(title, message);
                    }
                });

                _StateMachine.ProcessEvent(BroadcastEvent.Reset);
            });

            return BroadcastState.BroadcastFailed;
        }

        /// <summary>
        /// Stop and takeover path, from any state. For a game it removes the overlay and clears the
        /// captured and foreground games at once. It then shows the offline notification on the UI
        /// thread and hands over to _Reset for the rest of the teardown.
        /// </summary>
        private static BroadcastState _StopGameBroadcastAndReset(BroadcastEvent evt, MediaSource src)
        {
            var game = src as InjectedGame;
            if (game != null)
            {
                InstructionOverlayWindow.Offline(game);
                Broadcast.CapturedGame = null;
                Broadcast.ForegroundGame = null;
            }

            Application.Current.Dispatcher.Invoke(() =>
            {
                NotificationWindow.Offline();
            });

            return _Reset(evt, src);
        }

        #region Resetting
        /// <summary>
        /// Closes the stage and stops reactions right away. The remaining teardown is deferred and
        /// the handler returns Resetting at once. The deferred block ends in ResetComplete, which
        /// moves the machine to Idle. Any state can reach this handler, because Reset is registered
        /// without a state.
        /// </summary>
        private static BroadcastState _Reset(BroadcastEvent evt, MediaSource src)
        {
            // Close the stage
            if (CursedStageState != null)
            {
                Broadcast.State = "OFFLINE";
                CursedStageState.TearDownStage();
                CursedStageState = null;
                GameFeedId = null;
                CameraFeedId = null;
            }

            var game = src as InjectedGame;
            ReactionWindowSource.StopProcessingReactions();
            // Order inside the block: release the stream and sinks first, then clear the Broadcast
            // images, shut down the devices, cancel pending work, and only then report
            // ResetComplete, Offline and reset the client.
            ThreadUtilities.Defer(() =>
            {
                // Kill / Shutdown any open connections
                EndStream();

                _PrimaryPeerConnectionExternalSourcesSet = false;

                // Remove streaming from camera and mic
                _RemoveSinksFromCameraAndMic();

                // Remove streaming from game
                _RemoveSinksFromGame(game);

                Broadcast.CapturedGame = null;
                Broadcast.ForegroundGame = null;
                Broadcast.GameImage = null;
                Broadcast.CameraImage = null;

                // Shut down our use of devices.
                AudioVisualDevices.DeactivateCaptureDevices(Broadcast);

                AudioVisualDevices.DesiredResolution = AudioVisualDevices.LowResolution;

                // Cancel any outstanding work that we were doing
                if (_cts != null)
                {
                    // The source is cancelled before it is disposed so that pending work linked to
                    // it sees the cancellation. It is then nulled so a later start creates a fresh
                    // one.
                    _cts.Cancel();
                    _cts.Dispose();
                    _cts = null;
                }

                // ResetComplete is processed before Offline is raised and before the client is
                // reset.
                _StateMachine.ProcessEvent(BroadcastEvent.ResetComplete);

                // Display an alert that the broadcast has ended
                Application.Current.Dispatcher.Invoke(() =>
                {
                    BroadcastManager.Offline?.Invoke();
                });

                App.CurrentApp.ResetClient();
            });

            return BroadcastState.Resetting;
        }

        private static BroadcastState _StreamTakeOver(BroadcastEvent evt, MediaSource src)
        {
            return _StopGameBroadcastAndReset(evt, src);
        }
        #endregion

        /// <summary>
        /// Shown when a start is asked for during a system information report. The caller does not
        /// raise Reset, so the state stays Idle and the user can start again later.
        /// </summary>
        private static void _InfoGatheringInProcess()
        {
            // Display an alert that the info gathering is in progress
            Application.Current.Dispatcher.Invoke(() =>
            {
                NotificationWindow.Warning("Please Wait", "INFO GATHERING WILL BE DONE SOON", null, null);
            });
        }

        /// <summary>
        /// Runs a chain of guards: internet, a valid microphone, no system report running, no peer
        /// connection left from an earlier stream, and the application token. A failed guard
        /// returns the current state, and some also queue a Reset. With a game it waits for the
        /// configuration check. Without one it goes straight on to _BroadcastConfigurationOK.
        /// </summary>
        private static BroadcastState _StartBroadcast(BroadcastEvent evt, MediaSource src)
        {
            if (!App.CheckInternetConnection())
            {
                NotificationWindow.Warning(Properties.Resources.TxtNoInternetConnection, Properties.Resources.TxtInternetConnectionRequired, null, null);

                // The Reset is deferred so it is processed after this handler has returned. The
                // same applies in the microphone branch below.
                ThreadUtilities.Defer(() =>
                {
                    _StateMachine.ProcessEvent(BroadcastEvent.Reset);
                });

                return _StateMachine.CurrentState;
            }

            var game = src as InjectedGame;
            if (!AudioVisualDevices.IsSelectedMicValid())
            {
                NotificationWindow.Warning(Properties.Resources.NoAVDevicesMessageText, Properties.Resources.NoAVDevicesSubText, null, null);
                if (game != null)
                {
                    InstructionOverlayWindow.AVDevicesNotSet(game);
                }
                ThreadUtilities.Defer(() =>
                {
                    _StateMachine.ProcessEvent(BroadcastEvent.Reset);
                });

                return _StateMachine.CurrentState;
            }

            if (SystemGatheringData)
            {
                _InfoGatheringInProcess();

                return _StateMachine.CurrentState;
            }

            // Releases the leftover stream and then replays the same event with the same source.
            // Since the machine is still in Idle, that runs _StartBroadcast again with clean peer
            // connections.
            if (_secondaryPeerConnection != null)
            {
                // We should never get here, but log it if we do
                Log.Error("Peer connection already initialized when starting a stream from obrerex.");

                // Prepare for the next stream but don't attempt to join this back in
                // with the current state machine
                ThreadUtilities.Defer(() =>
                {
                    EndStream();

                    // If we end up here again, it's because our state machine says we're idle.
                    // So try starting a stream to see what happens
                    _StateMachine.ProcessEvent(evt, src);
                });

                return _StateMachine.CurrentState;
            }

            if (((App)Application.Current).ApplicationCancellationToken == CancellationToken.None)
            {
                Log.Error("Attempting to start broadcast when cancellation token has been cancelled");
                return _StateMachine.CurrentState;
            }

            // The check starts after a 1.5 second delay, and the machine waits in
            // CheckingGameConfiguration. GameConfigurationOK or AspectRatioIncorrect then raise
            // the event that either continues the start or returns to Idle.
            if (game != null)
            {
                //determine whether the game has been configured correctly
                ThreadUtilities.Defer(async () =>
                {
                    await Task.Delay(1500);

                    game.CheckConfiguration();
                });

                return BroadcastState.CheckingGameConfiguration;
            }

            return _BroadcastConfigurationOK(evt, src);
        }

        /// <summary>
        /// Builds the stream: it creates the stage and its feeds, links a cancellation source,
        /// activates the capture devices, creates both peer connections, and attaches the mic,
        /// camera and game sinks. It then defers the stage setup and the CDN connect and returns
        /// ConnectingToCDN. Any failure in the deferred part raises CDNEndpointDied, and
        /// _BroadcastFailed handles that in ConnectingToCDN.
        /// </summary>
        private static BroadcastState _BroadcastConfigurationOK(BroadcastEvent evt, MediaSource src)
        {
            var game = src as InjectedGame;

            CursedStageState = new CursedStageState();
            CursedStageState.StreamTakeOverEvent += _stageState_StreamTakeover;

            // Set up the feed IDs
            if (game != null)
            {
                // The game feed gets the high-quality flag from AddFeed(true) plus video and audio
                // capabilities. The camera feed is added without capabilities here; the device
                // checks below add them.
                InstructionOverlayWindow.PreparingStream(game);

                Broadcast.CapturedGame = game;

                // If we have a game, it gets the high bitrate / high qualtiy feed
                GameFeedId = CursedStageState.AddFeed(true);
                CursedStageState.AddCapabilityToFeed(GameFeedId, "video");
                CursedStageState.AddCapabilityToFeed(GameFeedId, "audio");
                CursedStageState.SetGameIDToFeed(GameFeedId, game.GameID);
                CameraFeedId = CursedStageState.AddFeed(false);
            }
            else
            {
                Broadcast.CapturedGame = null;
                Broadcast.ForegroundGame = null;
                // If we don't have a game, the web cam gets it
                GameFeedId = CursedStageState.AddFeed(false);
                CameraFeedId = CursedStageState.AddFeed(true);
            }

            // Camera video can be turned off even if a camera is present so we don't check that here
            // See if a camera exists at all and add video
            if (AudioVisualDevices.SelectedCameraName != AudioVisualDevices.NoCameraSelected)
            {
                CursedStageState.AddCapabilityToFeed(CameraFeedId, "video");
            }

            // Mic audio can be turned off, even if a mic is present so we don't check that here
            // See if a mic exists at all, and add audio
            if (AudioVisualDevices.IsSelectedMicValid())
            {
                CursedStageState.AddCapabilityToFeed(CameraFeedId, "audio");
            }

            _cts = CancellationTokenSource.CreateLinkedTokenSource((System.Windows.Application.Current as App).ApplicationCancellationToken);

            // The camera gets high resolution only when there is no game, because then it carries
            // the main feed.
            AudioVisualDevices.DesiredResolution = (game == null) ? AudioVisualDevices.HighResolution : AudioVisualDevices.LowResolution;
            AudioVisualDevices.ActivateCaptureDevices(Broadcast, forceResolution: false);

            // This order is needed. _InitializePeerConnections creates _WebRtcCameraSink,
            // _WebRtcGameVideoSink and both connections, which _ConfigureMicAndCamera and
            // _AddSinksToGame then read.
            _InitializePeerConnections();
            _ConfigureMicAndCamera();
            _AddSinksToGame(game);

            ThreadUtilities.Defer(async () =>
            {
                try
                {
                    var stageInfo = await CursedStageState.SetupStage();
                    if (stageInfo == null)
                    {
                        Log.Error("Cannot able to setup the stage on reyes.");
                        _streamer_CDNEndpointDied();
                        return;
                    }

                    CursedStageState.Cursor = stageInfo.Cursor;
                    CursedStageState.RetryIn = stageInfo.RetryIn;
                    CursedStageState.PayloadInfo.ID = stageInfo.PayloadInfo.ID;

                    CursedStageState.PayloadInfo.Username = stageInfo.PayloadInfo.Username;
                    CursedStageState.PayloadInfo.Tile = stageInfo.PayloadInfo.Tile;

                    // The BroadcastID already on the stage is kept when the setup reply has none.
                    if (!String.IsNullOrEmpty(stageInfo.PayloadInfo.BroadcastID))
                    {
                        CursedStageState.PayloadInfo.BroadcastID = stageInfo.PayloadInfo.BroadcastID;
                    }

                    await _ConnectToCDN(game);
                }
                catch (Exception e)
                {
                    Log.Error($"Caught an exception when setting up cursed stage for reyes. {e.ToString()}");
                    _streamer_CDNEndpointDied();
                }
            });

            return BroadcastState.ConnectingToCDN;
        }

        /// <summary>
        /// Returns to Idle. The stage and devices were never set up on this path, because
        /// _BroadcastConfigurationOK did not run.
        /// </summary>
        private static BroadcastState _CantStartBroadcastWithAspectRatio(BroadcastEvent evt, MediaSource src)
        {
            var game = src as InjectedGame;
            if (game != null)
            {
                InstructionOverlayWindow.UnsupportedAspectRatio(game);
            }
            return BroadcastState.Idle;
        }

        /// <summary>
        /// Creates the streamer over both peer connections and subscribes its callbacks. It then
        /// sets the high bitrate from the encoder settings and starts streaming with the bitrates
        /// chosen for the game or camera-only case.
        /// </summary>
        private static async Task _ConnectToCDN(InjectedGame g)
        {
            // If a streamer is still present from an earlier attempt, it is disposed so its
            // callbacks stop feeding events into the new stream.
            if (_reyesStreamer != null)
            {
                Log.Error("Connecting to CDN with active streamer, will dispose() and continue");
                _reyesStreamer.Dispose();
                _reyesStreamer = null;
            }

            _reyesStreamer = new ReyesStreamer(_primaryPeerConnection, _secondaryPeerConnection);
            _reyesStreamer.CDNReceivingVideo += _streamer_CDNReceivingVideo;
            _reyesStreamer.CDNConnectionFailed += _streamer_CDNConnectionFailed;
            _reyesStreamer.CDNEndpointDied += _streamer_CDNEndpointDied;
            _reyesStreamer.JanusSlowLink += _streamer_JanusSlowLink;
            _reyesStreamer.CDNOutOfCapacityEvent += _streamer_CDNOutOfCapacity;

            // Get the encoding settings to determine bitrate
            var encoderSetting = await SystemInfo.GetEncoderSettings() ?? _defaultEncoderSetting;
            // The encoder settings come from SystemInfo, or from _defaultEncoderSetting when that
            // returns null. The encoder type is stored in a static on ReyesStreamer.
            ReyesStreamer.H264EncoderType = encoderSetting.encoderType;

            // A positive encoder bitrate wins. For example, a setting of 3,500,000 makes the high
            // config fixed at 3,500,000 bps. A setting of 0 falls back to the default 2,000,000.
            _highBandwidth.maxBps = encoderSetting.videoSettings.bitrate > 0 ? encoderSetting.videoSettings.bitrate : _defaultEncoderSetting.videoSettings.bitrate;
            _highBandwidth.minBps = _highBandwidth.maxBps;
            _highBandwidth.nextTargetBps = _highBandwidth.maxBps;

            WebRtcPeerConnection.VariableBitrateConfig primaryVideoBitrate;
            WebRtcPeerConnection.VariableBitrateConfig secondaryVideoBitrate;
            // The connection carrying the main feed gets the high config: the primary for a game
            // stream, the secondary for camera only.
            if (g != null)
            {
                primaryVideoBitrate = _highBandwidth;
                secondaryVideoBitrate = _lowBandwidth;
            }
            else
            {
                primaryVideoBitrate = _lowBandwidth;
                secondaryVideoBitrate = _highBandwidth;
            }

            // When the app config has no value, 64,000 bps is used for game audio and 24,000 bps
            // for webcam audio.
            uint primaryAudioBitrate = AppConfig.SharedInstance.GameAudioBitrate ?? 64000u;
            uint secondaryAudioBitrate = AppConfig.SharedInstance.WebcamAudioBitrate ?? 24000u;

            await _reyesStreamer.StartAsync(primaryVideoBitrate, primaryAudioBitrate, secondaryVideoBitrate, secondaryAudioBitrate, CaffeineUser.User.StageID);
        }

        /// <summary>
        /// Raises JanusSlowLink with the captured game and marks the network as not good on the
        /// Broadcast model.
        /// </summary>
        private static void _streamer_JanusSlowLink()
        {
            _StateMachine.ProcessEvent(BroadcastEvent.JanusSlowLink, Broadcast.CapturedGame);
            Broadcast.NetworkGood = false;
        }

        /// <summary>
        /// CDNActive is raised only while ConnectingToCDN. Later video notifications therefore do
        /// not run _InitializeBroadcast again.
        /// </summary>
        private static void _streamer_CDNReceivingVideo()
        {
            if (_StateMachine.CurrentState == BroadcastState.ConnectingToCDN)
            {
                _StateMachine.ProcessEvent(BroadcastEvent.CDNActive, Broadcast.CapturedGame);
            }
        }

        /// <summary>
        /// This and the callbacks below turn streamer and stage notifications into state machine
        /// events. They pass the captured game so handlers can tell game streams from camera-only
        /// streams.
        /// </summary>
        private static void _streamer_CDNConnectionFailed()
        {
            _StateMachine.ProcessEvent(BroadcastEvent.CDNInactive, Broadcast.CapturedGame);
        }

        private static void _streamer_CDNOutOfCapacity()
        {
            _StateMachine.ProcessEvent(BroadcastEvent.CDNOutOfCapacity, Broadcast.CapturedGame);
        }

        private static void _streamer_CDNEndpointDied()
        {
            _StateMachine.ProcessEvent(BroadcastEvent.CDNEndpointDied, Broadcast.CapturedGame);
        }

        private static void _stageState_StreamTakeover()
        {
            _StateMachine.ProcessEvent(BroadcastEvent.StreamTakeover, Broadcast.CapturedGame);
        }

        /// <summary>
        /// Starts a configuration check only when no game is captured yet, and then waits in
        /// CheckingGameConfigurationWhileBroadcasting. A second game, or a src that is not a game,
        /// leaves the state unchanged.
        /// </summary>
        private static BroadcastState _AddGameToBroadcast(BroadcastEvent evt, MediaSource src)
        {
            var game = src as InjectedGame;

            if (game != null && Broadcast.CapturedGame == null)
            {
                // Determine whether the game has been configured correctly and continue on success
                ThreadUtilities.Defer(() =>
                {
                    game.CheckConfiguration();
                });

                return BroadcastState.CheckingGameConfigurationWhileBroadcasting;
            }

            return _StateMachine.CurrentState;
        }

        /// <summary>
        /// The stream continues as camera only, and the overlay tells the user the game's aspect
        /// ratio is not supported.
        /// </summary>
        private static BroadcastState _CantAddGameWithIncorrectAspectRatio(BroadcastEvent evt, MediaSource src)
        {
            var game = src as InjectedGame;
            if (game != null)
            {
                InstructionOverlayWindow.UnsupportedAspectRatio(game);
            }
            return BroadcastState.Broadcasting;
        }

        /// <summary>
        /// Switches a running camera-only stream to a game stream. It swaps the game sink in,
        /// points the stage's game feed at the game and makes that feed primary, swaps the
        /// bitrates, and lowers the camera resolution. A null game returns to Broadcasting
        /// unchanged.
        /// </summary>
        private static BroadcastState _AddValidatedGameToBroadcast(BroadcastEvent evt, MediaSource src)
        {
            var game = src as InjectedGame;
            if (game == null)
            {
                return BroadcastState.Broadcasting;
            }

            // Remove existing game capture
            _RemoveSinksFromGame(Broadcast.CapturedGame);

            // The removal just above runs with the previously captured game. On the camera-only
            // path that game is null, so the removal stops the generator feeding the game sink.
            // Only after that is the real game sink attached.
            Broadcast.CapturedGame = game;
            _AddSinksToGame(game);

            if (CursedStageState != null)
            {
                // Toggle which feed is receiving the game capture
                CursedStageState.SetGameIDToFeed(GameFeedId, game.GameID);
                CursedStageState.AddCapabilityToFeed(GameFeedId, "audio");
                CursedStageState.AddCapabilityToFeed(GameFeedId, "video");
                CursedStageState.MarkFeedAsPrimary(GameFeedId);
                CursedStageState.Send();
            }

            // Update bandwidths between two peer connections
            _primaryPeerConnection.UpdateVideoBitrate(_highBandwidth);
            // The primary now carries the game, so it gets the high config and the secondary gets
            // the low one. _ActiveGameQuit does the reverse.
            _secondaryPeerConnection.UpdateVideoBitrate(_lowBandwidth);

            AudioVisualDevices.DesiredResolution = AudioVisualDevices.LowResolution;

            // The frame grab sink is attached later, and its frames drive the game image uploads
            // while in BroadcastingWithGame.
            ThreadUtilities.Defer(() => {
                // Attach frame grabber
                _frameGrabID = game.AddVideoSink(_frameGrabSink);

                // Add the notification window to the overlay window for the game
                InstructionOverlayWindow.GameAdded(game);

                // Make sure the state of the camera's preview window is corect
                CaffeineMainWindowController.GameDidHookOrClose();
            });

            return BroadcastState.BroadcastingWithGame;
        }

        /// <summary>
        /// Chooses where _FrameGrab gets frames from: the game if there is one, otherwise the
        /// active camera. The first such frame then triggers the Broadcast update in _FrameGrab.
        /// With neither source, the update runs at once, and its callbacks raise BroadcastOnline or
        /// BroadcastOnlineFailed.
        /// </summary>
        private static BroadcastState _InitializeBroadcast(BroadcastEvent evt, MediaSource src)
        {
            ThreadUtilities.Defer(() =>
            {
                if (src != null)
                {
                    var game = src as InjectedGame;
                    _frameGrabID = game.AddVideoSink(_frameGrabSink);
                }
                else if (AudioVisualDevices.ActiveCamera != null)
                {
                    _cameraGrabID = AudioVisualDevices.ActiveCamera.AddWPFSink(_frameGrabSink);
                }
                else
                {
                    Broadcast.UpdateAsync(null, () =>
                    {
                        _StateMachine.ProcessEvent(BroadcastEvent.BroadcastOnline);
                    }, () =>
                    {
                        _StateMachine.ProcessEvent(BroadcastEvent.BroadcastOnlineFailed);
                    });
                }
            });

            return BroadcastState.InitializingBroadcast;
        }

        /// <summary>
        /// If the captured game quits, the stream falls back to camera only. Any other game that
        /// quits only clears the foreground when it was the foreground game, and the state stays as
        /// it is.
        /// </summary>
        private static BroadcastState _GameQuit(BroadcastEvent evt, MediaSource src)
        {
            var game = src as InjectedGame;
            if (game == Broadcast.CapturedGame)
            {
                return _ActiveGameQuit(game);
            }
            else
            {
                if (game.SupportedGame == Broadcast.ForegroundGame)
                {
                    _UpdateForegroundGame(null);
                }

                return _StateMachine.CurrentState;
            }
        }

        /// <summary>
        /// Reverses _AddValidatedGameToBroadcast. It stops the capture, clears the game fields,
        /// strips the game feed and makes the camera feed primary, swaps the bitrates back, and
        /// raises the camera resolution. It then brings the main window forward and returns
        /// Broadcasting.
        /// </summary>
        private static BroadcastState _ActiveGameQuit(InjectedGame game)
        {
            if (game != null)
            {
                game.StopCapture();
            }

            Broadcast.CapturedGame = null;
            Broadcast.ForegroundGame = null;
            Broadcast.GameImage = null;

            if (CursedStageState != null)
            {
                // Toggle which feed is receiving the game capture
                CursedStageState.RemoveContentFromFeed(GameFeedId);
                CursedStageState.RemoveCapabilityFromFeed(GameFeedId, "audio");
                CursedStageState.RemoveCapabilityFromFeed(GameFeedId, "video");
                CursedStageState.MarkFeedAsPrimary(CameraFeedId);
                CursedStageState.Send();
            }

            // Update bandwidths between two peer connections
            _primaryPeerConnection.UpdateVideoBitrate(_lowBandwidth);
            _secondaryPeerConnection.UpdateVideoBitrate(_highBandwidth);

            AudioVisualDevices.DesiredResolution = AudioVisualDevices.HighResolution;

            // The game sinks are removed first. _AddSinksToGame(null) then starts the generator so
            // the primary connection keeps getting video frames.
            _RemoveSinksFromGame(game);
            _AddSinksToGame(null);

            NotificationWindow.StillLive();
            CaffeineMainWindowController.ShowMainWindow();

            // Make sure the state of the camera's preview window is corect
            CaffeineMainWindowController.GameDidHookOrClose();

            return BroadcastState.Broadcasting;
        }

        #region Device State Changes

        /// <summary>
        /// Removes the camera's video capability and its WebRTC sink. _ConfigureCamera(null) then
        /// starts the 128 by 72 generator into the same camera sink.
        /// </summary>
        private static BroadcastState _CameraDeactivated(BroadcastEvent evt, MediaSource src)
        {
            var camera = src as Camera;

            if (CursedStageState != null)
            {
                CursedStageState.RemoveCapabilityFromFeed(CameraFeedId, "video");
            }

            if (camera != null && _WebRtcCameraSinkID != 0)
            {
                camera.RemoveSink(_WebRtcCameraSinkID);
                _WebRtcCameraSinkID = 0;
            }

            _ConfigureCamera(null);

            return _StateMachine.CurrentState;
        }

        /// <summary>
        /// If the generator is feeding the camera sink (sink ID uint.MaxValue), it is stopped
        /// first. The real camera is then attached and video is added back to the camera feed. A
        /// src that is not a Camera changes nothing.
        /// </summary>
        private static BroadcastState _CameraActivated(BroadcastEvent evt, MediaSource src)
        {
            var camera = src as Camera;

            if (camera != null)
            {
                if (_WebRtcCameraSinkID == uint.MaxValue)
                {
                    StopGeneratingFrames(_cameraFrame);
                    _WebRtcCameraSinkID = 0;
                }

                _ConfigureCamera(camera);

                if (CursedStageState != null)
                {
                    CursedStageState.AddCapabilityToFeed(CameraFeedId, "video");
                }
            }

            return _StateMachine.CurrentState;
        }

        /// <summary>
        /// Removes audio from the camera feed and detaches the mic sink. No generator replaces the
        /// audio.
        /// </summary>
        private static BroadcastState _MicrophoneDeactivated(BroadcastEvent evt, MediaSource src)
        {
            var mic = src as Microphone;

            if (CursedStageState != null)
            {
                CursedStageState.RemoveCapabilityFromFeed(CameraFeedId, "audio");
            }

            if (mic != null && _WebRtcMicSinkID != 0)
            {
                mic.RemoveSink(_WebRtcMicSinkID);
                _WebRtcMicSinkID = 0;
            }

            return _StateMachine.CurrentState;
        }

        /// <summary>
        /// The audio capability is added back even when src is not a Microphone, as long as a stage
        /// exists.
        /// </summary>
        private static BroadcastState _MicrophoneActivated(BroadcastEvent evt, MediaSource src)
        {
            var mic = src as Microphone;

            if (mic != null)
            {
                _ConfigureMic(mic);
            }

            if (CursedStageState != null)
            {
                CursedStageState.AddCapabilityToFeed(CameraFeedId, "audio");
            }

            return _StateMachine.CurrentState;
        }

        // Called when the main window closes
        public static void MainWindowDidClose()
        {
            _StateMachine.ProcessEvent(BroadcastEvent.MainWindowClosing, null);
        }

        #endregion

        #region WebRTC Configuration
        /// <summary>
        /// Creates the two external video sources and peer connections. Desktop audio is routed
        /// into the primary connection. The ten-second metrics timer is registered at Background
        /// priority.
        /// </summary>
        private static void _InitializePeerConnections()
        {
            _WebRtcGameVideoSink = new WebRtcExternalVideoSource();
            _primaryPeerConnection = _CreatePeerConnection();
            _primaryPeerConnection.SelectExternalVideoSource(_WebRtcGameVideoSink);

            // Desktop audio is restarted before its sink is added to the new primary connection.
            DesktopAudio.Restart();
            DesktopAudio.AddSink(WebRtcDll.WebrtcAudioSinkAdapterPtr(), _primaryPeerConnection.PeerConnection);

            _WebRtcCameraSink = new WebRtcExternalVideoSource();
            _secondaryPeerConnection = _CreatePeerConnection();
            _secondaryPeerConnection.SelectExternalVideoSource(_WebRtcCameraSink);

            // Set up timer that will evaluate the webrtc connections and update the state of the broadcast
            _webrtcMetricsTimer = CaffeineTimer.RegisterTimer(kMetricsInterval,
                _WebrtcMetricsTimerFired, DispatcherPriority.Background, true, true);
        }

        /// <summary>
        /// With no active camera, _ConfigureCamera(null) starts the generator. The microphone is
        /// attached only if one is active.
        /// </summary>
        private static void _ConfigureMicAndCamera()
        {
            // Configure the camera
            _ConfigureCamera(AudioVisualDevices.ActiveCamera);

            var mic = AudioVisualDevices.ActiveMicrophone;
            if (mic != null)
            {
                _ConfigureMic(mic);
            }

            // These static event subscriptions last until EndStream removes them.
            Camera.CameraDidActivate += Camera_CameraDidActivate;
            Microphone.MicrophoneDidActivate += Microphone_MicrophoneDidActivate;
        }

        private static void Microphone_MicrophoneDidActivate(Microphone mic)
        {
            _StateMachine.ProcessEvent(BroadcastEvent.MicrophoneDidActivate, mic);
        }

        /// <summary>
        /// The handler unsubscribes itself, so each _ConfigureMic call adds one subscription that
        /// fires at most once. The camera handler below follows the same pattern.
        /// </summary>
        private static void Mic_MicrophoneWillShutdown(Microphone mic)
        {
            mic.MicrophoneWillShutdown -= Mic_MicrophoneWillShutdown;
            _StateMachine.ProcessEvent(BroadcastEvent.MicrophoneWillDeactivate, mic);
        }

        private static void Camera_CameraDidActivate(Camera camera)
        {
            _StateMachine.ProcessEvent(BroadcastEvent.CameraDidActivate, camera);
        }

        private static void Camera_CameraWillShutdown(Camera camera)
        {
            camera.CameraWillShutdown -= Camera_CameraWillShutdown;
            _StateMachine.ProcessEvent(BroadcastEvent.CameraWillDeactivate, camera);
        }

        /// <summary>
        /// Subscribes to the mic's shutdown notice and sends its audio into the secondary
        /// connection. The returned sink ID is kept for removal.
        /// </summary>
        private static void _ConfigureMic(Microphone mic)
        {
            if (mic != null)
            {
                mic.MicrophoneWillShutdown += Mic_MicrophoneWillShutdown;
                _WebRtcMicSinkID = mic.AddSink(WebRtcDll.WebrtcAudioSinkAdapterPtr(), _secondaryPeerConnection.PeerConnection);
            }
        }

        /// <summary>
        /// A real camera gets a sink into the camera video source. With no camera, but an existing
        /// source, a 128 by 72 generator feeds the source instead. The sink ID is then
        /// uint.MaxValue, which the removal paths check for.
        /// </summary>
        private static void _ConfigureCamera(Camera camera)
        {
            if (camera != null)
            {
                camera.CameraWillShutdown += Camera_CameraWillShutdown;
                var cameraSink = _WebRtcCameraSink.getInternalPtr();
                _WebRtcCameraSinkID = camera.AddSink(WebRtcDll.WebrtcVideoSinkAdapterPtr(), cameraSink);
            }
            else if (_WebRtcCameraSink != null)
            {
                var cameraSink = _WebRtcCameraSink.getInternalPtr();
                _WebRtcCameraSinkID = StartGeneratingFrames(new Resolution { Width = 128, Height = 72 },
                    WebRtcDll.WebrtcVideoSinkAdapterPtr(),
                    cameraSink,
                    ref _cameraFrame);
            }
        }
            
        /// <summary>
        /// Each connection gets its own factory, configured with the External audio device module.
        /// </summary>
        private static WebRtcPeerConnection _CreatePeerConnection()
        {
            WebRtcPeerConnectionFactory factory = new WebRtcPeerConnectionFactory(WebRtcDll.AudioDeviceModule.External);
            return factory.CreatePeerConnection();
        }
        #endregion

        #region Caffeine Tear Down
        /// <summary>
        /// Releases everything a stream holds: stage, sinks, device event subscriptions, desktop
        /// audio, both peer connections, both video sources, the metrics timer, and the streamer.
        /// Each field is null-checked and then nulled, and the sink IDs are zeroed, so a second
        /// call finds nothing left in them to release.
        /// </summary>
        public static void EndStream()
        {
            // Close the stage
            if (CursedStageState != null)
            {
                Broadcast.State = "OFFLINE";
                CursedStageState.TearDownStage();
                CursedStageState = null;
                GameFeedId = null;
                CameraFeedId = null;
            }

            // We should no longer need to clean up sinks, but just in case...
            _RemoveSinksFromGame(Broadcast.CapturedGame);
            _RemoveSinksFromCameraAndMic();

            // Unregister cam/mic events
            Camera.CameraDidActivate -= Camera_CameraDidActivate;
            Microphone.MicrophoneDidActivate -= Microphone_MicrophoneDidActivate;

            DesktopAudio.Shutdown();

            if (_primaryPeerConnection != null)
            {
                _primaryPeerConnection.Dispose();
                _primaryPeerConnection = null;
            }

            if (_secondaryPeerConnection != null)
            { 
                _secondaryPeerConnection.Dispose();
                _secondaryPeerConnection = null;
            }

            if (_WebRtcCameraSink != null)
            {
                _WebRtcCameraSink.Dispose();
                _WebRtcCameraSink = null;
            }

            if (_WebRtcGameVideoSink != null)
            {
                _WebRtcGameVideoSink.Dispose();
                _WebRtcGameVideoSink = null;
            }

            if (_webrtcMetricsTimer != null)
            {
                _webrtcMetricsTimer.Invalidate();
                _webrtcMetricsTimer = null;
            }

            _WebRtcCameraSinkID = 0;
            _WebRtcMicSinkID = 0;

            // The streamer is taken down under its own lock, separate from _lock.
            lock (_reyesStreamerLock)
            {
                if (_reyesStreamer != null)
                {
                    _reyesStreamer.Dispose();
                    _reyesStreamer = null;
                }
            }
        }
        #endregion

        #region Internal API
        /// <summary>
        /// When game capture stops, frame grabbing moves to the active camera and the game's frame
        /// grab sink is removed. _frameGrabID is then reset to 0.
        /// </summary>
        private static void OnStopGameCapture(InjectedGame _game)
        {
            if (AudioVisualDevices.ActiveCamera != null)
            {
                _cameraGrabID = AudioVisualDevices.ActiveCamera.AddSink(_frameGrabSink);
            }

            if (_frameGrabID != 0)
            {
                _game.RemoveVideoSink(_frameGrabID);
            }
            _frameGrabID = 0;
        }

        /// <summary>
        /// When game capture starts, frame grabbing moves from the camera to the game. This zeroes
        /// _cameraGrabID, so _FrameGrab stores later images as the game image.
        /// </summary>
        private static void OnStartGameCapture(InjectedGame _game)
        {
            _frameGrabID = _game.AddVideoSink(_frameGrabSink);

            if (_cameraGrabID != 0 && AudioVisualDevices.ActiveCamera != null)
            {
                AudioVisualDevices.ActiveCamera.RemoveSink(_cameraGrabID);
            }
            _cameraGrabID = 0;
        }

        /// <summary>
        /// Native video sink callback. It rejects empty frames. At most once every 60 seconds it
        /// turns a frame into a frozen BitmapFrame, which lets WPF objects on other threads use it.
        /// The rest of the work is posted to the UI dispatcher.
        /// </summary>
        private static void _FrameGrab(IntPtr data, uint byteCount, uint format, uint width, uint height, ulong timestamp, IntPtr context)
        {
            if (data == IntPtr.Zero || byteCount == 0 || width == 0 || height == 0)
            {
                Log.Debug("Received an invalid call to _FrameGrab, either data, byteCount, width or height was zero.");
                return;
            }

            BitmapFrame image = null;

            // Throttle example: with _frameGrabTime at MinValue, the first frame is converted. A
            // frame 10 seconds later leaves image null, and one 60 seconds after the last
            // conversion builds a new image.
            if (DateTime.Now - _frameGrabTime >= TimeSpan.FromSeconds(60))
            {
                var tmp = ImageUtilities.CreateBitmapSource(data, (int)byteCount, (int)width, (int)height, (CaffeineVideoFormat)format);
                // A failed conversion is reported as ImageUploadFailed, which in the live states
                // leads to a Broadcast update.
                if (tmp == null)
                {
                    _StateMachine.ProcessEvent(BroadcastEvent.ImageUploadFailed, Broadcast.CapturedGame);
                    return;
                }

                image = BitmapFrame.Create(tmp);
                image.Freeze();

                _frameGrabTime = DateTime.Now;
            }
            
            // Runs on the UI thread. It stores the image as the game or camera image, depending on
            // which grab sink is active.
            Action handleUpdate = () => {
                if (image != null)
                {
                    if (_frameGrabID != 0)
                    {
                        Broadcast.GameImage = image;
                    }
                    else if (_cameraGrabID != 0)
                    {
                        Broadcast.CameraImage = image;
                    }
                }

                // In BroadcastingWithGame, each new game image is uploaded and then cleared, so it
                // is sent only once.
                if (_StateMachine.CurrentState == BroadcastState.BroadcastingWithGame && Broadcast.GameImage != null)
                {
                    _UpdateBroadcastImageAsync(Broadcast.GameImage);
                    // Release the image
                    Broadcast.GameImage = null;
                }
                else if (_StateMachine.CurrentState == BroadcastState.InitializingBroadcast)
                {
                    // In InitializingBroadcast every delivered frame starts a Broadcast update,
                    // even without a new image. Success raises BroadcastOnline, which moves the
                    // stream to a live state.
                    var game = Broadcast.CapturedGame;
                    Broadcast.UpdateAsync(game, () =>
                    {
                        _StateMachine.ProcessEvent(BroadcastEvent.BroadcastOnline, game);
                    }, () =>
                    {
                        _StateMachine.ProcessEvent(BroadcastEvent.BroadcastOnlineFailed, game);
                    });
                }
            };

            // BeginInvoke posts the work at Render priority and returns without waiting for it.
            Application.Current.Dispatcher.BeginInvoke(handleUpdate, DispatcherPriority.Render);
        }

        /// <summary>
        /// Debounced start without a game. The StartBroadcast event is raised only from the version
        /// check's callback.
        /// </summary>
        public static void StartBroadcast()
        {
            if (_startDebouncer.IsReady())
            {
                new SoftwareUpdate().CheckForNewVersion(() =>
                {
                    _StateMachine.ProcessEvent(BroadcastEvent.StartBroadcast);
                });
            }
        }

        public static void StopBroadcast()
        {
            _StateMachine.ProcessEvent(BroadcastEvent.StopBroadcast, Broadcast.CapturedGame);
        }

        /// <summary>
        /// From Idle the version check runs first. In other states the event goes straight to the
        /// state machine. In Broadcasting, for example, it reaches _AddGameToBroadcast.
        /// </summary>
        public static void StartStreamingGameWithPID(InjectedGame g)
        {
            if (_startDebouncer.IsReady())
            {
                if (IsIdle)
                {
                    new SoftwareUpdate().CheckForNewVersion(() =>
                    {
                        _IfGameProcessEvent(g, BroadcastEvent.StartGameBroadcast);
                    }, g);
                }
                else
                {
                    _IfGameProcessEvent(g, BroadcastEvent.StartGameBroadcast);
                }
            }
        }

        public static void StopStreamingGameWithPID(InjectedGame g)
        {
            _IfGameProcessEvent(g, BroadcastEvent.StopGameBroadcast);
        }

        /// <summary>
        /// These report the outcome of a game's configuration check back into the state machine.
        /// </summary>
        public static void GameConfigurationOK(InjectedGame g)
        {
            _IfGameProcessEvent(g, BroadcastEvent.ConfigurationOK);
        }

        public static void AspectRatioIncorrect(InjectedGame g)
        {
            _IfGameProcessEvent(g, BroadcastEvent.AspectRatioUnsupported);
        }

        /// <summary>
        /// A null game raises no event.
        /// </summary>
        private static void _IfGameProcessEvent(InjectedGame g, BroadcastEvent evt)
        {
            if (g != null)
            {
                _StateMachine.ProcessEvent(evt, g);
            }
        }


        /// <summary>
        /// Feeds the primary connection's game video source, either from the game itself or, with
        /// no game, from a HighResolution generator. In the generator case _GameVideoSinkID becomes
        /// uint.MaxValue.
        /// </summary>
        private static void _AddSinksToGame(InjectedGame g)
        {
            // Create a video sink and attach it to the injected game
            if (g != null)
            {
                // Locking on the game keeps this from interleaving with _RemoveSinksFromGame,
                // which takes the same lock.
                lock (g)
                {
                    var gameSink = _WebRtcGameVideoSink.getInternalPtr();
                    _GameVideoSinkID = g.AddVideoSink(WebRtcDll.WebrtcVideoSinkAdapterPtr(), gameSink);
                }
            }
            else
            {
                var gameSink = _WebRtcGameVideoSink.getInternalPtr();
                _GameVideoSinkID = StartGeneratingFrames(
                    AudioVisualDevices.HighResolution,
                    WebRtcDll.WebrtcVideoSinkAdapterPtr(),
                    gameSink,
                    ref _videoFrame);
            }
        }

        /// <summary>
        /// For a game, removes both the WebRTC sink and the frame grab sink under the game's lock
        /// and zeroes their IDs. With no game, only a running generator is stopped.
        /// </summary>
        private static void _RemoveSinksFromGame(InjectedGame g)
        {
            // Remove our sinks from the game and the frame grab
            if (g != null)
            {
                lock (g)
                {
                    if (_GameVideoSinkID != 0)
                    {
                        g.RemoveVideoSink(_GameVideoSinkID);
                        _GameVideoSinkID = 0;
                    }

                    // See if we're currently grabbing frames from the game
                    if (_frameGrabID != 0)
                    {
                        g.RemoveVideoSink(_frameGrabID);
                        _frameGrabID = 0;
                    }
                }
            }
            else if (_GameVideoSinkID == uint.MaxValue)
            {
                // Reached only when g is null and the generator is feeding the game sink.
                StopGeneratingFrames(_videoFrame);
                _GameVideoSinkID = 0;
            }
        }

        /// <summary>
        /// Detaches the camera and mic sinks from the active devices. A camera generator is stopped
        /// only when no camera is active. The IDs are zeroed in every case, so a second call does
        /// nothing.
        /// </summary>
        private static void _RemoveSinksFromCameraAndMic()
        {
            // Remove sinks from the camera / mic
            if (_WebRtcCameraSinkID != 0)
            {
                if (AudioVisualDevices.ActiveCamera != null)
                {
                    AudioVisualDevices.ActiveCamera.RemoveSink(_WebRtcCameraSinkID);
                }
                else if (_WebRtcCameraSinkID == uint.MaxValue)
                {
                    StopGeneratingFrames(_cameraFrame);
                }
                _WebRtcCameraSinkID = 0;
            }

            if (_WebRtcMicSinkID != 0)
            {
                if (AudioVisualDevices.ActiveMicrophone != null)
                {
                    AudioVisualDevices.ActiveMicrophone.RemoveSink(_WebRtcMicSinkID);
                }
                _WebRtcMicSinkID = 0;
            }
        }
        #endregion

        /// <summary>
        /// Encodes the frame as a JPEG and uploads it with retries for the current broadcast ID. It
        /// then reports the outcome as ImageUploadSucceeded or ImageUploadFailed. Because it is
        /// async void, callers cannot await it; the state machine events are the only result.
        /// </summary>
        private static async void _UpdateBroadcastImageAsync(BitmapFrame broadcastImageFrame)
        {
            // MemoryStream will get Close()ed by BitmapEncoder.Save()
            // So we create byte[] from it and use that to HttpClient.PutAsync
            byte[] imageBytes = null;
            using (var imageEncodeStream = new System.IO.MemoryStream())
            {
                try
                {
                    // A quality level of 80 sets the JPEG compression used for the uploaded
                    // broadcast image.
                    var jpegBitmapEncoder = new JpegBitmapEncoder
                    {
                        QualityLevel = 80,
                        Frames = { broadcastImageFrame },
                    };
                    jpegBitmapEncoder.Save(imageEncodeStream);
                }
                catch (Exception e)
                {
                    Diagnostics.LogLobbyCardFailure($"Exception throw during image encode: {e.GetType()}: {e.Message}");
                    Log.Error($"Failed to encode broadcast image for upload: {e.Message}");
                    return;
                }

                imageBytes = imageEncodeStream.ToArray();
            }

            // The lambda reads the broadcast ID on each attempt, so an ID set on the stage between
            // retries is picked up.
            var succeeded = await HttpUtilities.OperationWithRetry(async () =>
            {
                var broadcastId = CursedStageState.PayloadInfo.BroadcastID;
                // Without a broadcast ID there is nothing to attach the image to, so the attempt
                // counts as failed.
                if (String.IsNullOrEmpty(broadcastId))
                {
                    return false;
                }
                var urlEncodedBroadcastId = HttpUtility.UrlEncode(broadcastId);
                var url = HttpUtilities.RoadhogURL("v1", $"upload/broadcast-images?broadcast_id={urlEncodedBroadcastId}");
                using (var imageStream = new System.IO.MemoryStream(imageBytes))
                using (var imageContent = new System.Net.Http.StreamContent(imageStream))
                using (var multipart = new MultipartFormDataContent())
                using (var client = HttpUtilities.GetAuthorizedHttpClient())
                {
                    imageContent.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("image/jpeg");
                    // The JPEG is sent as the multipart part named game.
                    multipart.Add(imageContent, "game", "gamefilename.jpg");

                    var response = await client.PutAsync(url, multipart);
                    if (!response.IsSuccessStatusCode)
                    {
                        Log.Error($"Broadcast with id {urlEncodedBroadcastId} failed to update broadcast image. {response}");
                        Diagnostics.LogLobbyCardFailure($"HTTP {response.StatusCode} received for upload to {url}");
                        return false;
                    }

                    Diagnostics.LogLobbyCardSuccess(url, imageBytes);
                }

                return true;
            }, 2 ,nameof(_UpdateBroadcastImageAsync));

            // Either event leads to _UpdateRoadhog in the live states.
            if (succeeded)
            {
                _StateMachine.ProcessEvent(BroadcastEvent.ImageUploadSucceeded, Broadcast.CapturedGame);
            }
            else
            {
                _StateMachine.ProcessEvent(BroadcastEvent.ImageUploadFailed, Broadcast.CapturedGame);
            }
        }

        /// <summary>
        /// Debounced. It tweets only while live and only when the user can tweet, and posts the
        /// result to the reaction window.
        /// </summary>
        public static void TweetNow()
        {
            if (_twitterDebouncer.IsReady())
            {
                if (_StateMachine.CurrentState == BroadcastState.BroadcastingWithGame || _StateMachine.CurrentState == BroadcastState.Broadcasting)
                {
                    if (CaffeineUser.User.CanTweet)
                    {
                        ThreadUtilities.Defer(async () =>
                        {
                            var result = await HttpUtilities.OperationWithRetry(_TweetNow, 1, "Send tweet");
                            if (result)
                            {
                                ReactionWindowSource.PostSimpleMessage(Properties.Resources.TxtSocialTweetSent);
                            }
                            else
                            {
                                ReactionWindowSource.PostErrorMessage(Properties.Resources.TxtSocialTweetFailed);
                            }
                        });
                    }
                    else
                    {
                        ReactionWindowSource.PostErrorMessage(Properties.Resources.TxtSocialTwitterNotConfigured);
                    }
                }
            }
        }

        /// <summary>
        /// Posts the saved tweet text, or TwitterPanel.DefaultTweet when that text is blank, as a
        /// JSON message for the current broadcast. Any non-success status returns false.
        /// </summary>
        private static async Task<bool> _TweetNow()
        {
            var message = string.IsNullOrWhiteSpace(Properties.Settings.Default.TweetNowText) ? TwitterPanel.DefaultTweet : Properties.Settings.Default.TweetNowText;
            var json = new Dictionary<string, string> { { "message", message } };
            using (var client = HttpUtilities.GetAuthorizedHttpClient())
            {
                var url = HttpUtilities.RoadhogURL("v1", $"broadcasts/{Broadcast.Id}/tweet");
                var content = HttpUtilities.SerializeObject(json);
                var response = await client.PostAsync(url, content);
                if (!response.IsSuccessStatusCode)
                {
                    Log.Error("Failed to send inline tweet");
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// Data contract serialized to JSON for the share link. The current user's caid is used for
        /// both sharer and broadcaster, along with the share time in Unix seconds.
        /// </summary>
        [System.Runtime.Serialization.DataContract]
        private class FacebookShareBlob
        {
            public FacebookShareBlob()
            {
            }

            [System.Runtime.Serialization.DataMember(Name = "provider")]
            public const string Provider = "facebook";

            [System.Runtime.Serialization.DataMember(Name = "share_client_type")]
            public const string ShareClientType = "obrerex";

            [System.Runtime.Serialization.DataMember(Name = "sharer_caid")]
            public string SharerCaid { get; set; }

            [System.Runtime.Serialization.DataMember(Name = "broadcaster_caid")]
            public string BroadcasterCaid { get; set; }

            [System.Runtime.Serialization.DataMember(Name = "share_time")]
            public long ShareTime { get; set; }
        }

        /// <summary>
        /// Debounced and only while live. It builds the share blob, embeds it in the stage URL, and
        /// opens the share dialog in the browser.
        /// </summary>
        public static void PostToFacebook()
        {
            if (_facebookDebouncer.IsReady())
            {
                if (_StateMachine.CurrentState == BroadcastState.BroadcastingWithGame || _StateMachine.CurrentState == BroadcastState.Broadcasting)
                {
                    string username = CaffeineUser.User.username;
                    long shareTime = DateUtilities.ToUnixTime(DateTime.UtcNow);

                    FacebookShareBlob shareBlob = new FacebookShareBlob
                    {
                        SharerCaid = CaffeineUser.User.caid,
                        BroadcasterCaid = CaffeineUser.User.caid,
                        ShareTime = shareTime
                    };

                    DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(FacebookShareBlob),
                        new DataContractJsonSerializerSettings { UseSimpleDictionaryFormat = true });
                    var stream = new System.IO.MemoryStream();
                    serializer.WriteObject(stream, shareBlob);

                    // The JSON is Base64 encoded, formatted into the stage URL resource with the
                    // username and share time, and then escaped so it can be a single query value.
                    string encodedShareBlob = System.Convert.ToBase64String(stream.ToArray());
                    string stageUrl = Uri.EscapeDataString(string.Format(Properties.Resources.http_FacebookShareStageUrl, username, shareTime, encodedShareBlob));

                    string baseUrl = "https://www.facebook.com/dialog/share?app_id=YOUR_FACEBOOK_APP_ID&display=page";
                    string redirectUrl = Uri.EscapeDataString("https://www.facebook.com");
                    // The escaped stage URL and redirect are appended to the dialog URL, which is
                    // logged at debug level and opened in the browser.
                    string fbShareUrl = baseUrl + "&href=" + stageUrl + "&redirect_uri=" + redirectUrl;
                    Log.Debug(fbShareUrl);
                    HttpUtilities.LaunchBrowser(fbShareUrl);
                }
            }
        }
    }
}
