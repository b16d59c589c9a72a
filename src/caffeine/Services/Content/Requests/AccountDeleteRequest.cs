/*
 * Builds a DELETE to the content service that purges the login belonging to the current session.
 * It sends no body.
 */
using Caffeine.Auth.Models;
using Caffeine.Auth.Tools;

namespace Caffeine.Services.Content.Requests
{
    public class AccountDeleteRequest : Request<None, None>
    {
        #region Request Elements

        /// <summary>
        /// The login id is read from the session's JWT claims each time Route is read, so the
        /// claims must already be loaded.
        /// </summary>
        public override string Route => $"/user-login-purge/{Session.JwtClaims.LoginId}";

        public override RequestType Method => RequestType.Delete;

        public override ServiceType Service => ServiceType.Content;

        #endregion
    }
}
