using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows;

namespace caffeine
{
    /// <summary>
    /// The screen edge the in-game overlay is drawn against; passed to the native overlay as int.
    /// </summary>
    public enum ApplicationEdge
    {
        Right,
        Left
    }

    /// <summary>
    /// Watches for the games the user may stream. Start loads the supported-games list
    /// (InitializationTask tells the start-up checks whether it could be had) and follows the
    /// foreground window: a supported game that comes forward is injected once, its hook and its
    /// in-game requests (go live, stop, configuration checks, tweet, settings) are handed to
    /// BroadcastManager, its overlay toggle and auto-reaction switch to ReactionWindowSource, and its
    /// exit ends it.
    /// </summary>
    public static class ApplicationMonitor
    {
        private static readonly TimeSpan kHookTimeout = TimeSpan.FromSeconds(10);
        private static readonly TaskCompletionSource<bool> _initialization = new TaskCompletionSource<bool>();
        private static readonly Dictionary<int, InjectedGame> _games = new Dictionary<int, InjectedGame>();

        [DllImport("user32.dll")]
        private static extern uint GetWindowThreadProcessId(IntPtr window, out uint processId);

        public static Task<bool> InitializationTask => _initialization.Task;

        public static ApplicationEdge OverlayAlignment { get; set; } = ApplicationEdge.Right;

        public static List<Game> SupportedGames { get; internal set; } = new List<Game>();

        public static async void Start()
        {
            if (InitializationTask.IsCompleted) return;
            List<Game> games = null;
            try
            {
                games = await Game.GetGamesListAsync();
            }
            catch (System.Net.Http.HttpRequestException e)
            {
                Log.Error("Failed to load the supported games list: " + e.Message);
            }
            SupportedGames = games ?? SupportedGames;
            UtilityWindow.WindowDidComeForward += _WindowDidComeForward;
            _initialization.TrySetResult(games != null);
        }

        /// <summary>
        /// The supported game one of whose process names (with or without ".exe") is the
        /// process's name, or null.
        /// </summary>
        public static Game SupportedGameForProcess(string processName)
        {
            return SupportedGames.FirstOrDefault(g => g.ProcessNames != null &&
                g.ProcessNames.Any(n => string.Equals(Path.GetFileNameWithoutExtension(n), processName, StringComparison.OrdinalIgnoreCase)));
        }

        private static void _WindowDidComeForward(IntPtr window)
        {
            uint threadId = GetWindowThreadProcessId(window, out uint processId);
            if (_games.TryGetValue((int)processId, out InjectedGame known))
            {
                BroadcastManager.GameCameForward(known);
                return;
            }
            Process process;
            try
            {
                process = Process.GetProcessById((int)processId);
            }
            catch (ArgumentException)
            {
                return; // already gone
            }
            Game game = SupportedGameForProcess(process.ProcessName);
            if (game == null) return;

            var injected = new InjectedGame(process, game, window, (int)threadId);
            _games[process.Id] = injected;
            _RegisterGameEvents(injected);
            injected.Handle = BroadcastDll.BroadcastInjectTarget(processId, threadId);
            BroadcastDll.BroadcastSetOverlayAlignment(injected.Handle, (int)OverlayAlignment);
            process.EnableRaisingEvents = true;
            process.Exited += (s, e) => Application.Current.Dispatcher.BeginInvoke(new Action(() => _GameExited(injected)));
            BroadcastManager.GameCameForward(injected);
            _WaitForHook(injected, processId);
        }

        private static async void _WaitForHook(InjectedGame game, uint processId)
        {
            bool hooked = await Task.Run(() => BroadcastDll.BroadcastWaitForProcessHook(processId, (uint)kHookTimeout.TotalMilliseconds));
            if (!hooked || game.Handle == IntPtr.Zero)
            {
                Log.Error($"{game.Name} was not hooked");
                return;
            }
            game.Hooked = true;
            BroadcastDll.BroadcastAcknowledgeHook(game.Handle);
            BroadcastManager.GameHooked(game);
        }

        private static void _RegisterGameEvents(InjectedGame game)
        {
            void On(CaffeineStringConstant name, Action action)
            {
                game.EventManager.RegisterEventWaitHandleNamed(name).Handler += (s, e) => action();
            }
            On(CaffeineStringConstant.kCaffeineEvtStartStreaming, () => BroadcastManager.StartStreamingGameWithPID(game));
            On(CaffeineStringConstant.kCaffeineEvtStopStreaming, () => BroadcastManager.StopStreamingGameWithPID(game));
            On(CaffeineStringConstant.kCaffeineEvtConfigurationOK, () => BroadcastManager.GameConfigurationOK(game));
            On(CaffeineStringConstant.kCaffeineEvtUnsupportedAspectRatio, () => BroadcastManager.AspectRatioIncorrect(game));
            On(CaffeineStringConstant.kCaffeineEvtTweetNow, BroadcastManager.TweetNow);
            On(CaffeineStringConstant.kCaffeineEvtSettings, CaffeineMainWindowController.ShowMainWindow);
            On(CaffeineStringConstant.kCaffeineEvtToggleOverlay, () => ReactionWindowSource.ShowInGame(game, null));
            On(CaffeineStringConstant.kCaffeineEvtEnableAutoReaction, () => ReactionWindowSource.AutoReaction = true);
            On(CaffeineStringConstant.kCaffeineEvtDisableAutoReaction, () => ReactionWindowSource.AutoReaction = false);
            game.EventManager.MonitorEvents();
        }

        private static void _GameExited(InjectedGame game)
        {
            _games.Remove(game.Process.Id);
            BroadcastManager.GameQuit(game);
            game.Quit();
        }
    }
}
