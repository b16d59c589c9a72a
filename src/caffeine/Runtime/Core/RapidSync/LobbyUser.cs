/*
 * Wraps BaseLobby's remote-user calls in public async methods: listing a room's users, adding a
 * user, updating a user and removing a user. Each awaits the base call and passes its result
 * straight back.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Caffeine.Runtime.Core.Lobby;
using Caffeine.Runtime.Core.Models;

namespace Caffeine.Runtime.Core.RapidSync
{
    public class LobbyUser : BaseLobby 
    {
        public async Task<List<RemoteUser>> GetAllRoomUsersAsync(long roomID)
        {
            return await GetAllRemoteUsersAsync(roomID);
        }

        public async Task<RemoteUser> AddUserAsync(RemoteUser remoteUser)
        {
            return await AddRemoteUserAsync(remoteUser);
        }

        public async Task<RemoteUser> UpdateUserAsync(RemoteUser remoteUser)
        {
            return await UpdateRemoteUserAsync(remoteUser);
        }

        /// <summary>
        /// Removal maps onto the base delete call and is keyed by a long user ID.
        /// </summary>
        public async Task<RemoteUser> RemoveUserAsync(long remoteUserID)
        {
            return await DeleteRemoteUserAsync(remoteUserID);
        }
    }
}
