/*
 * Heatmap cache. While a login session is active, its storage key adds the Heatmap prefix and the
 * login and organization IDs, so each user and organization keeps its own queue.
 */
using Caffeine.Auth.Tools;
using Caffeine.Runtime.Caching;

namespace Caffeine.Runtime.Heatmaps
{
    public class Cache : CollectionCache<Heatmap>
    {
        public override string CacheStorageIdentifier()
        {
            if (Caffeine.Auth.Tools.Session.Active)
            {
                return $"{nameof(Heatmap)}{base.CacheStorageIdentifier()}_{Caffeine.Auth.Tools.Session.JwtClaims.LoginId}_{Caffeine.Auth.Tools.Session.JwtClaims.OrganizationId}";
            }
            else return base.CacheStorageIdentifier();
        }
    }
}
