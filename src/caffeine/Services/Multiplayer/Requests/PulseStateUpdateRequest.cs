/*
 * Builds a PUT to the multiplayer service that replaces a pulse state named by StateId in the
 * path.
 */
using Caffeine.Auth.Models;
using Caffeine.Runtime.Core.Models;

namespace Caffeine.Services.Multiplayer.Requests
{
    public class PulseStateUpdateRequest : Request<string, PulseState>
    {
        #region Data Variables

        public string StateId { get; set; }
        public string PulseState { get; set; }

        #endregion

        #region Request Elements

        public override RequestType Method => RequestType.Put;

        public override ServiceType Service => ServiceType.Multiplayer;

        public override string Route => $"/pulse/{StateId}";

        /// <summary>
        /// The body is the raw PulseState string exactly as set, not a model object.
        /// </summary>
        public override string Body => PulseState;

        #endregion
    }
}
