/*
 * Builds a PUT to the multiplayer service that replaces a remote room, sending the RemoteRoom as
 * its body.
 */
using Caffeine.Runtime.Core.Models;

namespace Caffeine.Services.Multiplayer.Requests
{
    public class RoomUpdateRequest : Request<RemoteRoom, RemoteRoom>
    {
        #region Data Variables

        public RemoteRoom RemoteRoom { get; set; }

        #endregion

        #region Request Elements

        public override RequestType Method => RequestType.Put;

        public override ServiceType Service => ServiceType.Multiplayer;

        /// <summary>
        /// The id comes from RemoteRoom.ID, so RemoteRoom must be set before Route is read.
        /// </summary>
        public override string Route => $"/remote-room/{RemoteRoom.ID}";

        public override RemoteRoom Body => RemoteRoom;

        #endregion
    }
}
