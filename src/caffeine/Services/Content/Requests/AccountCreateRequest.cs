/*
 * Builds the POST that registers a new account with the content service, and it needs no
 * authentication.
 */
using Caffeine.Auth.Models;

namespace Caffeine.Services.Content.Requests
{
    public class AccountCreateRequest : Request<object, None>
    {
        #region Data Variables

        public string Email { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Organization { get; set; }
        public string Password { get; set; }

        #endregion

        #region Request Elements

        public override bool RequiresAuthentication => false;

        public override string Route => $"/register-user";

        public override RequestType Method => RequestType.Post;

        public override ServiceType Service => ServiceType.Content;

        /// <summary>
        /// Body builds a new anonymous object each time it is read, so it holds the property values
        /// at send time. Its snake_case member names are the keys the body carries.
        /// </summary>
        public override object Body => new
        {
            email = Email,
            first_name = FirstName,
            last_name = LastName,
            organization = Organization,
            password = Password
        };

        #endregion
    }
}
