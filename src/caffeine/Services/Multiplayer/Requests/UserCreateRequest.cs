/*
 * Builds a POST to the multiplayer service's remote-user route with the RemoteUser as its body.
 * RemoteUser is also its second type argument.
 */
using Caffeine.Runtime.Core.Models;

namespace Caffeine.Services.Multiplayer.Requests
{
    public class UserCreateRequest : Request<RemoteUser, RemoteUser>
    {
        #region Data Variables

        public RemoteUser RemoteUser { get; set; }

        #endregion

        #region Request Elements

        public override RequestType Method => RequestType.Post;

        public override ServiceType Service => ServiceType.Multiplayer;

        public override string Route => $"/remote-user";

        public override RemoteUser Body => RemoteUser;

        #endregion
    }
}
