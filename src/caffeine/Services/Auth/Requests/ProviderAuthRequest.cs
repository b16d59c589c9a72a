namespace Caffeine.Services.Auth.Requests
{
    using Caffeine.Auth.Models;
    using System;

    /// <summary>
    /// Caffeine Auth Service ProviderAuthRequest
    /// Implements Request for the browser page that signs in through a provider.
    /// </summary>
    public class ProviderAuthRequest : Request<None, None>
    {
        public string Identifier { get; set; }
        public PassiveToken PassiveToken { get; set; }
        public string SuccessCallbackURL { get; set; }
        public string CancelCallbackURL { get; set; }
        public string ErrorCallbackURL { get; set; }
        public string Email { get; set; }
        public override RequestType Method => RequestType.Get;
        public override ServiceType Service => ServiceType.Auth;
        /// <summary>
        /// Each query value is escaped, and a null callback or email is sent as an empty value.
        /// PassiveToken and its Token must be set, because Uri.EscapeDataString throws on null.
        /// </summary>
        public override string Route => "/auth-provider/" + Identifier + "?token=" + Uri.EscapeDataString(PassiveToken.Token) + "&success=" + Uri.EscapeDataString(SuccessCallbackURL ?? "") + "&cancel=" + Uri.EscapeDataString(CancelCallbackURL ?? "") + "&error=" + Uri.EscapeDataString(ErrorCallbackURL ?? "") + "&email=" + Uri.EscapeDataString(Email ?? "");
        public override bool RequiresAuthentication => false;
    }
}
