/*
 * Exposes room listing, lookup, creation, update and deletion as public async calls. Each one
 * awaits the matching BaseLobby remote-room method and returns its result unchanged.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Caffeine.Runtime.Core.Lobby;
using Caffeine.Runtime.Core.Models;

namespace Caffeine.Runtime.Core.RapidSync
{
    public class LobbyRoom : BaseLobby
    {
        public async Task<List<RemoteRoom>> GetAllRoomsAsync()
        {
            return await GetAllRemoteRoomsAsync();
        }

        public async Task<RemoteRoom> GetRoomAsync(int roomID)
        {
            return await GetRemoteRoomAsync(roomID);
        }

        public async Task<RemoteRoom> CreateRoomAsync(RemoteRoom remoteRoom)
        {
            return await CreateRemoteRoomAsync(remoteRoom);
        }

        public async Task<RemoteRoom> UpdateRoomAsync(RemoteRoom remoteRoom)
        {
            return await UpdateRemoteRoomAsync(remoteRoom);
        }

        /// <summary>
        /// Deletion is keyed by the room's int ID rather than the room object, and returns whatever
        /// RemoteRoom the base delete call yields.
        /// </summary>
        public async Task<RemoteRoom> DeleteRoomAsync(int remoteRoomID)
        {
            return await DeleteRemoteRoomAsync(remoteRoomID);
        }
    }
}
