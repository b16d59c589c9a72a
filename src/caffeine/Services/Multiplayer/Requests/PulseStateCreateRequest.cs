/*
 * Builds a POST to the multiplayer service's pulse route with no body and no inputs, so every
 * instance yields the same request.
 */
using Caffeine.Auth.Models;
using Caffeine.Runtime.Core.Models;

namespace Caffeine.Services.Multiplayer.Requests
{
    public class PulseStateCreateRequest : Request<None, PulseState>
    {
        #region Request Elements

        public override RequestType Method => RequestType.Post;

        public override ServiceType Service => ServiceType.Multiplayer;

        public override string Route => "/pulse";

        #endregion
    }
}
