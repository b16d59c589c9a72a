/*
 * Serializable multiplayer room record: room and node ids, creator, name, maximum and current
 * player counts, a password flag and an integer experience type.
 */
using System;

namespace Caffeine.Runtime.Core.Models
{
    [Serializable]
    public class RemoteRoom
    {
        public int ID;
        public int NodeID;
        public string Creator;
        public string Name;
        public int MaxPlayers;
        public int CurrentPlayers;
        public bool PasswordProtected;
        public int ExperienceType;
    }
}
