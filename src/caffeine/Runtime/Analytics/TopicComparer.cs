/*
 * Value equality for Topic across all eight fields, with a hash from the same fields, following
 * AnalyticComparer's rules. Different runtime types never match. HashCode.Combine accepts at most
 * eight values, so adding a field would need the incremental HashCode builder.
 */
using System.Collections.Generic;

namespace Caffeine.Runtime.Analytics
{
    public class TopicComparer : IEqualityComparer<Topic>
    {
        public bool Equals(Topic x, Topic y)
        {
            if (ReferenceEquals(x, y)) return true;
            if (ReferenceEquals(x, null)) return false;
            if (ReferenceEquals(y, null)) return false;
            if (x.GetType() != y.GetType()) return false;
            return x.ID == y.ID && x.CreatedAt.Equals(y.CreatedAt) && x.UpdatedAt.Equals(y.UpdatedAt) && x.DeletedAt.Equals(y.DeletedAt) && x.ParentId == y.ParentId && x.AnalyticParentId == y.AnalyticParentId && x.Name == y.Name && x.Description == y.Description;
        }

        public int GetHashCode(Topic obj)
        {
            return System.HashCode.Combine(obj.ID, obj.CreatedAt, obj.UpdatedAt, obj.DeletedAt, obj.ParentId, obj.AnalyticParentId, obj.Name, obj.Description);
        }
    }
}
