/*
 * Holds the access and refresh token pair that Session stores on disk as JSON.
 */
namespace Caffeine.Auth.Models
{
    public class JwtToken
    {
        public string AccessToken { get; set; }
        public string RefreshToken { get; set; }
    }
}
