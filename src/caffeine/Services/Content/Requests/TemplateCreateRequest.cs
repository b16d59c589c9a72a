namespace Caffeine.Services.Content.Requests
{
    using Editor.Models;
    using Runtime.Core.Models;

    /// <summary>
    /// Caffeine Content Service TemplateCreateRequest
    /// Implements Request for creation of Node Templates
    /// </summary>
    public class TemplateCreateRequest : Request<TemplateNode, Node>
    {
        public TemplateNode TemplateNode { get; set; }
        public override RequestType Method => RequestType.Post;
        public override ServiceType Service => ServiceType.Content;
        public override string Route => "/node-template";
        /// <summary>
        /// The template is sent as the body of a POST to the template route and a Node comes back.
        /// </summary>
        public override TemplateNode Body => TemplateNode;
    }
}
