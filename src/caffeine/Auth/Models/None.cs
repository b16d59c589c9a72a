/*
 * Empty type used in Adapter calls as the request or response type when there is no content.
 */
namespace Caffeine.Auth.Models
{
    public class None
    {
    }
}
