using System.Collections.Generic;
using System.Threading.Tasks;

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
    /// Watches for the games the user may stream. Start loads the supported-games list;
    /// InitializationTask tells the start-up checks whether it could be had.
    /// </summary>
    public static class ApplicationMonitor
    {
        private static readonly TaskCompletionSource<bool> _initialization = new TaskCompletionSource<bool>();

        public static Task<bool> InitializationTask => _initialization.Task;

        public static ApplicationEdge OverlayAlignment { get; set; } = ApplicationEdge.Right;

        public static List<Game> SupportedGames { get; private set; } = new List<Game>();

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
            _initialization.TrySetResult(games != null);
        }
    }
}
