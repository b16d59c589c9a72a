/*
 * Builds a DELETE for one remote user in the multiplayer service, chosen by the numeric Id in the
 * path.
 */
using Caffeine.Auth.Models;
using Caffeine.Runtime.Core.Models;

namespace Caffeine.Services.Multiplayer.Requests
{
    public class UserDeleteRequest : Request<None, RemoteUser>
    {
        #region Data Variables

        public long Id { get; set; }

        #endregion

        #region Request Elements

        public override RequestType Method => RequestType.Delete;

        public override ServiceType Service => ServiceType.Multiplayer;

        /// <summary>
        /// This path has the same shape as UserListRequest's, which puts a room id in that segment
        /// and uses GET.
        /// </summary>
        public override string Route => $"/remote-user/{Id}";

        #endregion
    }
}
