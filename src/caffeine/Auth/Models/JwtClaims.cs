/*
 * Holds the claims that Session decodes from the access token's payload, with JSON fields matched
 * to properties by name. Feature flags, account and organization IDs and user details are read
 * straight from the token.
 */
namespace Caffeine.Auth.Models
{
    public class JwtClaims
    {
        public bool AccessViewPublic { get; set; }
        public bool FeatureAI { get; set; }
        public bool FeatureAnalytic { get; set; }
        public bool FeatureAR { get; set; }
        public bool FeatureAssessment { get; set; }
        public bool FeatureHeatmap { get; set; }
        public bool FeatureTradeShow { get; set; }
        public bool IsSysAdmin { get; set; }
        public bool MultipleAccounts { get; set; }
        public bool PinAuthenticated { get; set; }

        public uint? LastOrganizationId { get; set; }
        public uint LoginId { get; set; }
        public uint? OrganizationId { get; set; }
        public uint UserId { get; set; }

        /// <summary>
        /// Both expiry values are Unix seconds, and Session compares them with the current time in
        /// seconds.
        /// </summary>
        public long Exp { get; set; }
        public long RefreshTokenExp { get; set; }

        public string Email { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string OrganizationName { get; set; }
        public string Role { get; set; }
    }
}
