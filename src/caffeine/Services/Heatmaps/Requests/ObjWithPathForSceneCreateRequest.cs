/*
 * Builds a POST to the heatmaps service that sends a file's whole text as its body, addressed to a
 * scene by the scene's ID.
 */
using System.IO;
using Caffeine.Auth.Models;
using Caffeine.Runtime.Heatmaps;

namespace Caffeine.Services.Heatmaps.Requests
{
    public class ObjWithPathForSceneCreateRequest : Request<string, None>
    {
        #region Data Variables

        public string FilePath { get; set; }
        
        public Scene Scene { get; set; }
        

        #endregion

        #region Request Elements

        public override RequestType Method => RequestType.Post;

        public override ServiceType Service => ServiceType.Heatmaps;

        public override string Route => $"/scene/" + Scene.ID;

        /// <summary>
        /// The file is read each time Body is read, not when FilePath is set. File.ReadAllText
        /// throws if the path is missing or cannot be read.
        /// </summary>
        public override string Body => File.ReadAllText(FilePath);

        #endregion
    }
}
