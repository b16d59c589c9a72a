/*
 * Holds a list of category nodes and lists of course nodes grouped under integer keys.
 */
using System.Collections.Generic;

namespace Caffeine.Runtime.Core.Models
{
    public class ViewerCache
    {
        public List<Node> CategoryNodes;
        public Dictionary<int, List<Node>> CourseNodes;
    }
}
