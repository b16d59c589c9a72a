/*
 * Builds a GET on the multiplayer service's remote-room route with no id and no inputs. It
 * declares List<RemoteRoom> as its second type argument.
 */
using System.Collections.Generic;
using Caffeine.Auth.Models;
using Caffeine.Runtime.Core.Models;

namespace Caffeine.Services.Multiplayer.Requests
{
    public class RoomListRequest : Request<None, List<RemoteRoom>>
    {
        #region Request Elements

        public override RequestType Method => RequestType.Get;

        public override ServiceType Service => ServiceType.Multiplayer;

        public override string Route => $"/remote-room";

        #endregion
    }
}
