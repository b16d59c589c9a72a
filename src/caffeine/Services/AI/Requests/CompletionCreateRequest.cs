namespace Caffeine.Services.AI.Requests
{
    using Caffeine.AI.Models;

    /// <summary>
    /// Caffeine AI Service CompletionCreateRequest.
    /// Implements Request for creates of NLP Completion.
    /// </summary>
    public class CompletionCreateRequest : Request<CompletionRequest, CompletionResponse>
    {
        public CompletionRequest Request { get; set; }
        public override RequestType Method => RequestType.Post;
        public override ServiceType Service => ServiceType.AI;
        public override string Route => "/completion/complete-text";
        /// <summary>
        /// The completion route is served under version ddd, the same version the config request
        /// uses.
        /// </summary>
        public override ServiceVersion Version => ServiceVersion.ddd;
        public override CompletionRequest Body => this.Request;
    }
}
