/*
 * Builds a POST to the content service's category-node route with the CategoryNode as its body. It
 * declares the general Node, not CategoryNode, as its second type argument.
 */
using Caffeine.Editor.Models;
using Caffeine.Runtime.Core.Models;

namespace Caffeine.Services.Content.Requests
{
    public class CategoryCreateRequest : Request<CategoryNode, Node>
    {
        #region Data Variables

        public CategoryNode CategoryNode { get; set; }

        #endregion

        #region Request Elements

        public override RequestType Method => RequestType.Post;

        public override ServiceType Service => ServiceType.Content;

        public override string Route => $"/node-category";

        public override CategoryNode Body => CategoryNode;

        #endregion
    }
}
