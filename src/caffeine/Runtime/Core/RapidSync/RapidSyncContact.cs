/*
 * Sends a ContactUs form through Adapter as a ContactUsCreateRequest and returns the bool value
 * from the response; exceptions from the request are not caught here.
 */
using System.Threading.Tasks;
using Caffeine.Runtime.Core.Models;
using Caffeine.Services;
using Caffeine.Services.Content.Requests;

namespace Caffeine.Runtime.Core.RapidSync
{
    public class RapidSyncContact
    {
        public async Task<bool> ContactUs(ContactUs contactUs)
        {
            ContactUsCreateRequest request = new ()
            {
                ContactUs = contactUs
            };
            Response<bool> response = await Adapter.ProcessRequestAsync<ContactUs, bool>(request);
            return response.Value;
        }
        
    }
}
