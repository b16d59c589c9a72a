/*
 * Game catalogue entries read from JSON, plus a loader that builds the list from the server and
 * then merges an optional local file. The server list comes from one of two endpoints, chosen by
 * whether unsupported games may be streamed. Entries from .caffeine/localgames.json under the user
 * profile replace server entries with the same Id and are appended at the end. The loader returns
 * null instead of an empty list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Runtime.Serialization.Json;
using System.Threading.Tasks;

namespace caffeine {
[System.Runtime.Serialization.DataContractAttribute()]
    public class Game {
        [System.Runtime.Serialization.DataMemberAttribute(Name = "id")]
        public string Id;

        public static async Task<List<Game>> GetGamesListAsync() {
            string gamesURL;
            // The filter=all query is sent only when the app configuration allows unsupported
            // games.
            if (AppConfig.SharedInstance.CanStreamUnsupportedGames) {
                gamesURL = HttpUtilities.RoadhogURL("v1", "games?filter=all");
            } else {
                gamesURL = HttpUtilities.RoadhogURL("v1", "games");
            }

            List<Game> gamesList = new List<Game>();
            using (HttpClient httpClient = HttpUtilities.GetAuthorizedHttpClient())
            {
                var gamesResponse = await httpClient.GetAsync(gamesURL);

                // A failed status leaves the list empty without logging or throwing.
                if (gamesResponse.IsSuccessStatusCode)
                {
                    var games = await HttpUtilities.DeserializeResponseContent<Game[]>(gamesResponse);
                    gamesList.AddRange(games);
                }
            }
            // read local cache json if exists.
            // Add games over roadhog games which may override any match locals
            try
            {
                string directory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".caffeine");
                var localsFileName = Path.Combine(directory, "localgames.json");
                if (!Directory.Exists(directory))
                {
                    // The directory is created even when there is no local games file yet.
                    Directory.CreateDirectory(directory);
                }

                if (File.Exists(localsFileName))
                {
                    DataContractJsonSerializer jsonSerializer = new DataContractJsonSerializer(typeof(Game[]), new DataContractJsonSerializerSettings { UseSimpleDictionaryFormat = true });
                    Game[] locals;

                    using (var file = File.Open(localsFileName, FileMode.Open))
                    {
                        locals = (Game[])jsonSerializer.ReadObject(file);
                    }
                    
                    // Removes the first server entry with the same Id before the locals are
                    // appended; server [a, b] with local [b, c] gives [a, b from the local file,
                    // c].
                    foreach (Game game in locals)
                    {
                        var duplicate = gamesList.Where(x => x.Id == game.Id).FirstOrDefault();
                        if (duplicate != null)
                        {
                            gamesList.Remove(duplicate);
                        }
                    }

                    gamesList.AddRange(locals);
                }
            }
            catch (Exception e) { }
            // Callers must handle null, which means neither source produced any game.
            return gamesList.Count > 0 ? gamesList : null;
        }

        [System.Runtime.Serialization.DataMemberAttribute(Name = "name")]
        public string GameName { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute(Name = "description")]
        public string Description { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute(Name = "icon_url")]
        public string IconUrl { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute(Name = "banner_image_url")]
        public string bannerImageUrl { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute(Name = "website")]
        public string WebsiteUrl { get; set; }

        /// <summary>
        /// Deserialized from the process_names JSON key as a string array.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(Name = "process_names")]
        public string[] ProcessNames { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute(Name = "window_title")]
        public string WindowTitle { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute(Name = "is_capture_software")]
        public bool IsCaptureSoftware { get; set; }
    } // class
} // namespace
