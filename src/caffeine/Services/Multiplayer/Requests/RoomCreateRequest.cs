/*
 * Builds a POST to the multiplayer service's remote-room route with the RemoteRoom as its body.
 */
using Caffeine.Runtime.Core.Models;

namespace Caffeine.Services.Multiplayer.Requests
{
    public class RoomCreateRequest : Request<RemoteRoom, RemoteRoom>
    {
        #region Data Variables

        public RemoteRoom RemoteRoom { get; set; }

        #endregion

        #region Request Elements

        public override RequestType Method => RequestType.Post;

        public override ServiceType Service => ServiceType.Multiplayer;

        /// <summary>
        /// This is the only request in this set that overrides Version, pinning it to v1; the
        /// others use the base class's value.
        /// </summary>
        public override ServiceVersion Version => ServiceVersion.v1;

        public override string Route => $"/remote-room";

        public override RemoteRoom Body => RemoteRoom;

        #endregion
    }
}
