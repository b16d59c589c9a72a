/*
 * Serializable credential pair of an email address and a password.
 */
using System;

namespace Caffeine.Runtime.Core.Models
{
    [Serializable]
    public class UserAuth
    {
        public string Email;
        public string Password;
    }
}
