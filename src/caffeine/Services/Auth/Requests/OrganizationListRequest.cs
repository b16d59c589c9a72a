namespace Caffeine.Services.Auth.Requests
{
    using Caffeine.Auth.Models;
    using System.Collections.Generic;

    /// <summary>
    /// Caffeine Auth Service OrganizationListRequest
    /// Implements Request for the organizations the signed-in login or user belongs to.
    /// </summary>
    public class OrganizationListRequest : Request<None, List<Organization>>
    {
        public enum Scopes
        {
            Login,
            User
        }

        public string RefreshToken { get; set; }
        public Scopes Scope { get; set; }
        public override RequestType Method => RequestType.Get;
        public override ServiceType Service => ServiceType.Auth;
        public override string Route => "/organizations?scope=" + Scope.ToString().ToLowerInvariant();
        public override bool RequiresAuthentication => false;
        /// <summary>
        /// Sent with the refresh token in place of the access token.
        /// </summary>
        public override string Authentication => RefreshToken;
    }
}
