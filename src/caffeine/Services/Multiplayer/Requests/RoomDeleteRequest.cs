/*
 * Builds a DELETE for one remote room in the multiplayer service, chosen by the numeric Id in the
 * path. It sends no body.
 */
using Caffeine.Auth.Models;
using Caffeine.Runtime.Core.Models;

namespace Caffeine.Services.Multiplayer.Requests
{
    public class RoomDeleteRequest : Request<None, RemoteRoom>
    {
        #region Data Variables

        public long Id { get; set; }

        #endregion

        #region Request Elements

        public override RequestType Method => RequestType.Delete;

        public override ServiceType Service => ServiceType.Multiplayer;

        /// <summary>
        /// An Id that was never set yields "/remote-room/0".
        /// </summary>
        public override string Route => $"/remote-room/{Id}";

        #endregion
    }
}
