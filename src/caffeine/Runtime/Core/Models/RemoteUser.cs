/*
 * Serializable room member record with its own id, user and room ids, a name and a host flag;
 * ToString returns Name, which may be null.
 */
using System;

namespace Caffeine.Runtime.Core.Models
{
    [Serializable]
    public class RemoteUser
    {
        public int ID;
        public int UserID;
        public int RoomID;
        public string Name;
        public bool IsHost;

        public override string ToString() => Name;
    }
}
