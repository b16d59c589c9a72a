/*
 * Builds a DELETE for one pulse state in the multiplayer service, named by StateId in the path.
 */
using Caffeine.Auth.Models;
using Caffeine.Runtime.Core.Models;

namespace Caffeine.Services.Multiplayer.Requests
{
    public class PulseStateDeleteRequest : Request<None, PulseState>
    {
        #region Data Variables

        public string StateId { get; set; }

        #endregion

        #region Request Elements

        public override RequestType Method => RequestType.Delete;

        public override ServiceType Service => ServiceType.Multiplayer;

        /// <summary>
        /// A null or empty StateId leaves the route as "/pulse/".
        /// </summary>
        public override string Route => $"/pulse/{StateId}";

        #endregion
    }
}
