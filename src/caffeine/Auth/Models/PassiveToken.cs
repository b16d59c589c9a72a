/*
 * Holds a passive token and its expiry time, which Session uses to log in or redeem a session.
 */
using System;

namespace Caffeine.Auth.Models
{
    public class PassiveToken
    {
        public string Token { get; set; }
        public DateTime ExpiresAt { get; set; }
    }
}
