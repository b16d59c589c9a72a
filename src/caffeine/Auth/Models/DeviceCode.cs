/*
 * Holds a device code and the time at which it expires.
 */
using System;

namespace Caffeine.Auth.Models
{
    public class DeviceCode
    {
        public string Code { get; set; }
        public DateTime ExpiresAt { get; set; }
    }
}
