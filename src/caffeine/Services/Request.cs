/*
 * Describes one service call. Subclasses fix the HTTP method, the target service and the route.
 * They may also override the version, whether authentication is needed, an explicit authentication
 * value and the body, all of which Adapter reads when it sends the call.
 */
namespace Caffeine.Services
{
    public abstract class Request<TRequest, TResponse>
    {
        public enum RequestType
        {
            Delete,
            Get,
            Post,
            Put
        }

        public enum ServiceType
        {
            AI,
            Analytics,
            Assessments,
            Auth,
            Config,
            Content,
            Heatmaps,
            Multiplayer,
            Transfers
        }

        public enum ServiceVersion
        {
            v1,
            v2,
            ddd
        }

        public abstract RequestType Method { get; }
        public abstract ServiceType Service { get; }
        public abstract string Route { get; }
        
        /// <summary>
        /// Defaults are version v1, authentication required, no explicit authentication value and
        /// the default body.
        /// </summary>
        public virtual ServiceVersion Version => ServiceVersion.v1;
        public virtual bool RequiresAuthentication => true;
        public virtual string Authentication => null;
        public virtual TRequest Body => default(TRequest);
    }
}
