/*
 * Builds a GET for one remote room by numeric Id. Its path matches RoomDeleteRequest's, and only
 * the method tells them apart.
 */
using Caffeine.Auth.Models;
using Caffeine.Runtime.Core.Models;

namespace Caffeine.Services.Multiplayer.Requests
{
    public class RoomGetRequest : Request<None, RemoteRoom>
    {
        #region Data Variables

        public long Id { get; set; }

        #endregion

        #region Request Elements

        public override RequestType Method => RequestType.Get;

        public override ServiceType Service => ServiceType.Multiplayer;

        public override string Route => $"/remote-room/{Id}";

        #endregion
    }
}
