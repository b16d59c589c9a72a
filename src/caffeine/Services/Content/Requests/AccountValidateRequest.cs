/*
 * Builds an unauthenticated PUT that confirms a registration by putting the email and pin into the
 * path, with no body.
 */
using Caffeine.Auth.Models;

namespace Caffeine.Services.Content.Requests
{
    public class AccountValidateRequest : Request<None, None>
    {
        #region Data Variables

        public string Email { get; set; }
        public string Pin {  get; set; }

        #endregion

        #region Request Elements

        public override RequestType Method => RequestType.Put;

        public override ServiceType Service => ServiceType.Content;

        public override string Route => $"/register-user/{Email}/{Pin}";

        // Authentication is not required to make this request.
        public override bool RequiresAuthentication => false;

        #endregion
    }
}
