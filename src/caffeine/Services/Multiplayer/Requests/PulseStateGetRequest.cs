/*
 * Builds a GET for one pulse state by StateId. Unlike the other pulse requests, its second type
 * argument is string rather than PulseState.
 */
using Caffeine.Auth.Models;

namespace Caffeine.Services.Multiplayer.Requests
{
    public class PulseStateGetRequest : Request<None, string>
    {
        #region Data Variables

        public string StateId { get; set; }

        #endregion

        #region Request Elements

        public override RequestType Method => RequestType.Get;

        public override ServiceType Service => ServiceType.Multiplayer;

        public override string Route => $"/pulse/{StateId}";

        #endregion
    }
}
