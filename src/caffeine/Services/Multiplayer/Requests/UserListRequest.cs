/*
 * Builds a GET on the multiplayer service's remote-user route with RoomId as the last path
 * segment. It declares List<RemoteUser> as its second type argument.
 */
using System.Collections.Generic;
using Caffeine.Auth.Models;
using Caffeine.Runtime.Core.Models;

namespace Caffeine.Services.Multiplayer.Requests
{
    public class UserListRequest : Request<None, List<RemoteUser>>
    {
        #region Data Variables

        public long RoomId { get; set; }

        #endregion

        #region Request Elements

        public override RequestType Method => RequestType.Get;

        public override ServiceType Service => ServiceType.Multiplayer;

        /// <summary>
        /// A RoomId that was never set is 0, which gives "/remote-user/0".
        /// </summary>
        public override string Route => $"/remote-user/{RoomId}";

        #endregion
    }
}
