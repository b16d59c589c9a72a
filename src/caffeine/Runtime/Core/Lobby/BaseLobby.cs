using System.Collections.Generic;
using System.Threading.Tasks;
using Caffeine.Auth.Models;
using Caffeine.Runtime.Core.Models;
using Caffeine.Runtime.Core.Utilities;
using Caffeine.Services;
using Caffeine.Services.Multiplayer.Requests;

namespace Caffeine.Runtime.Core.Lobby
{
    /// <summary>
    /// Thin wrappers over the room and user requests; none catch errors, so Adapter failures reach
    /// the caller.
    /// </summary>
    public class BaseLobby
    {
        /// <summary>
        ///     Get all remote Rooms
        /// </summary>
        /// <returns>Returns a list of all available Rooms</returns>
        public async Task<List<RemoteRoom>> GetAllRemoteRoomsAsync()
        {
            var request = new RoomListRequest();
            var response = await Adapter.ProcessRequestAsync<None, List<RemoteRoom>>(request);
            return response.Value;
        }

        /// <summary>
        ///     Gets a Remote Room With a given ID
        /// </summary>
        /// <param name="id">The Unique Room ID</param>
        /// <returns>Returns RemoteRoom.</returns>
        public async Task<RemoteRoom> GetRemoteRoomAsync(long id)
        {
            var request = new RoomGetRequest
            {
                Id = id
            };
            var response = await Adapter.ProcessRequestAsync<None, RemoteRoom>(request);
            return response.Value;
        }

        /// <summary>
        ///     Creates a new RemoteRoom with the given parameters
        /// </summary>
        /// <param name="remoteRoom">The Room to create</param>
        /// <returns>Returns a new RemoteRoom</returns>
        public async Task<RemoteRoom> CreateRemoteRoomAsync(RemoteRoom remoteRoom)
        {
            var request = new RoomCreateRequest
            {
                RemoteRoom = remoteRoom
            };
            // The room goes as the body; the service's copy, with any ID it assigns, is returned.
            var response = await Adapter.ProcessRequestAsync<RemoteRoom, RemoteRoom>(request);
            return response.Value;
        }

        /// <summary>
        /// Sends the whole room object; the fields the service matches on are set by the caller.
        /// </summary>
        public async Task<RemoteRoom> UpdateRemoteRoomAsync(RemoteRoom remoteRoom)
        {
            var request = new RoomUpdateRequest
            {
                RemoteRoom = remoteRoom
            };
            // Returns the room as stored after the update.
            var response = await Adapter.ProcessRequestAsync<RemoteRoom, RemoteRoom>(request);
            return response.Value;
        }

        /// <summary>
        ///     Deletes a Remote Room with a given ID
        /// </summary>
        /// <param name="roomID">The Room ID</param>
        /// <returns>Returns RemoteRoom.</returns>
        public async Task<RemoteRoom> DeleteRemoteRoomAsync(long roomID)
        {
            var request = new RoomDeleteRequest
            {
                Id = roomID
            };
            // The body type is None because the ID travels in the request.
            var response = await Adapter.ProcessRequestAsync<None, RemoteRoom>(request);
            return response.Value;
        }

        /// <summary>
        ///     Get a list of Users that belong to a given RemoteRoom
        /// </summary>
        /// <param name="roomID">The Remote Room ID</param>
        /// <returns>Returns a list of RemoteUser.</returns>
        public async Task<List<RemoteUser>> GetAllRemoteUsersAsync(long roomID)
        {
            var request = new UserListRequest
            {
                RoomId = roomID
            };
            // Lists only the users of one room, not all users.
            var response = await Adapter.ProcessRequestAsync<None, List<RemoteUser>>(request);
            return response.Value;
        }

        /// <summary>
        ///     Add a remote User to the remoteRoom
        /// </summary>
        /// <param name="remoteUser">The remote User to add</param>
        /// <returns>Returns RemoteUser.</returns>
        public async Task<RemoteUser> AddRemoteUserAsync(RemoteUser remoteUser)
        {
            var request = new UserCreateRequest
            {
                RemoteUser = remoteUser
            };
            // RoomID inside remoteUser picks the room to join.
            var response = await Adapter.ProcessRequestAsync<RemoteUser, RemoteUser>(request);
            return response.Value;
        }

        /// <summary>
        /// Sends the whole user object, e.g. to change IsHost.
        /// </summary>
        public async Task<RemoteUser> UpdateRemoteUserAsync(RemoteUser remoteUser)
        {
            var request = new UserUpdateRequest
            {
                RemoteUser = remoteUser
            };
            var response = await Adapter.ProcessRequestAsync<RemoteUser, RemoteUser>(request);
            return response.Value;
        }

        /// <summary>
        ///     Remove a remote User with a given ID
        /// </summary>
        /// <param name="remoteUserID">The RemoteUser ID</param>
        /// <returns>Returns RemoteUser.</returns>
        public async Task<RemoteUser> DeleteRemoteUserAsync(long remoteUserID)
        {
            var request = new UserDeleteRequest
            {
                Id = remoteUserID
            };
            // Takes the RemoteUser record ID, not the UserID.
            var response = await Adapter.ProcessRequestAsync<None, RemoteUser>(request);
            return response.Value;
        }
    }
}
