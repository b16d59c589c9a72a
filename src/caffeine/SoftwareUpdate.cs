using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace caffeine
{
    /// <summary>
    /// The check made before every broadcast start: the server's current client version
    /// (GET v1/version, a caffeine.Version). A newer one stops the start and shows the update
    /// notice, on the desktop and, when the start came from inside a game, in that game; otherwise,
    /// or when the server can't be asked, the start goes on.
    /// </summary>
    public class SoftwareUpdate
    {
        public async void CheckForNewVersion(Action continueStart, InjectedGame game = null)
        {
            Version latest = null;
            try
            {
                using (var client = HttpUtilities.GetAuthorizedHttpClient())
                {
                    var response = await client.GetAsync(HttpUtilities.RoadhogURL("v1", "version"));
                    if (response.IsSuccessStatusCode)
                    {
                        latest = await HttpUtilities.DeserializeResponseContent<Version>(response);
                    }
                }
            }
            catch (HttpRequestException e)
            {
                Log.Error("Version check failed: " + e.Message);
            }
            var running = System.Version.Parse(App.Version);
            // caffeine.Version's third and fourth fields are Revision then Build.
            var current = new Version { Major = running.Major, Minor = running.Minor, Revision = running.Build, Build = running.Revision };
            if (latest != null && latest.CompareTo(current) > 0)
            {
                Log.Info($"Version {latest} is required to stream");
                solrarel.NotificationWindow.Warning(Properties.Resources.UpdateAvailable, $"{Properties.Resources.WindowTitle} {latest} {Properties.Resources.RequiredToStream}",
                    Properties.Resources.DownloadCaffeine, () => { if (latest.Location != null) HttpUtilities.LaunchBrowser(latest.Location); });
                if (game != null) InstructionOverlayWindow.SoftwareUpdateNotification(game, latest);
                return;
            }
            continueStart();
        }
    }
}
