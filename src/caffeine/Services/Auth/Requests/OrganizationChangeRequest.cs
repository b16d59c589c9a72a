namespace Caffeine.Services.Auth.Requests
{
    using Caffeine.Auth.Models;

    /// <summary>
    /// Caffeine Auth Service OrganizationChangeRequest
    /// Implements Request for a token issued for another organization.
    /// </summary>
    public class OrganizationChangeRequest : Request<Organization, JwtToken>
    {
        public Organization Organization { get; set; }
        public string RefreshToken { get; set; }
        public override RequestType Method => RequestType.Put;
        public override ServiceType Service => ServiceType.Auth;
        public override string Route => "/organizations/" + Organization.OrganizationID;
        public override bool RequiresAuthentication => false;
        /// <summary>
        /// Sent with the refresh token in place of the access token.
        /// </summary>
        public override string Authentication => RefreshToken;
        public override Organization Body => Organization;
    }
}
