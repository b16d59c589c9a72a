/*
 * Holds a code with its client info, message and expiry as plain settable properties, with no
 * checks.
 */
namespace Caffeine.Services.Auth.Requests {
    using System;

    public class CodeDevice {
        public string    ClientInfo { get; set; }
        public string    Code       { get; set; }
        public string    Message    { get; set; }
        /// <summary>
        /// Left unset, this is DateTime.MinValue.
        /// </summary>
        public DateTime  ExpiresAt  { get; set; }
    }
}
