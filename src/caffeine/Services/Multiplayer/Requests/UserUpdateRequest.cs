/*
 * Builds a PUT to the multiplayer service that replaces a remote user, sending the RemoteUser as
 * its body.
 */
using Caffeine.Runtime.Core.Models;

namespace Caffeine.Services.Multiplayer.Requests
{
    public class UserUpdateRequest : Request<RemoteUser, RemoteUser>
    {
        #region Data Variables

        public RemoteUser RemoteUser { get; set; }

        #endregion

        #region Request Elements

        public override RequestType Method => RequestType.Put;

        public override ServiceType Service => ServiceType.Multiplayer;

        /// <summary>
        /// RemoteUser must be set before Route is read, because its ID forms the last path segment.
        /// </summary>
        public override string Route => $"/remote-user/{RemoteUser.ID}";

        public override RemoteUser Body => RemoteUser;

        #endregion
    }
}
