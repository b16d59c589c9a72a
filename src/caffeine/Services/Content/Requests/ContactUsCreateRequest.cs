/*
 * Builds a POST to the content service's contact-us route with the ContactUs model as its body. It
 * declares bool as its second type argument.
 */
using Caffeine.Runtime.Core.Models;

namespace Caffeine.Services.Content.Requests
{
    public class ContactUsCreateRequest : Request<ContactUs, bool>
    {
        #region Data Variables

        public ContactUs ContactUs { get; set; }

        #endregion

        #region Request Elements

        public override RequestType Method => RequestType.Post;

        public override ServiceType Service => ServiceType.Content;

        public override string Route => $"/contact-us";

        public override ContactUs Body => ContactUs;

        #endregion
    }
}
