/*
 * Value equality for Analytic across every field, with a hash built from the same fields, so
 * instances can serve as keys in dictionaries or sets.
 */
using System;
using System.Collections.Generic;

namespace Caffeine.Runtime.Analytics
{
    public class AnalyticComparer : IEqualityComparer<Analytic>
    {
        public bool Equals(Analytic x, Analytic y)
        {
            if (ReferenceEquals(x, y)) return true;
            if (ReferenceEquals(x, null)) return false;
            if (ReferenceEquals(y, null)) return false;
            // Objects of different runtime types never compare equal, even when all their fields
            // match.
            if (x.GetType() != y.GetType()) return false;
            // Strings use ordinal ==, so two null names count as equal.
            return x.ID == y.ID && x.CreatedAt.Equals(y.CreatedAt) && x.UpdatedAt.Equals(y.UpdatedAt) && x.DeletedAt.Equals(y.DeletedAt) && x.ParentId == y.ParentId && x.AnalyticParentId == y.AnalyticParentId && x.AnalyticTopicId == y.AnalyticTopicId && x.AnalyticTypeId == y.AnalyticTypeId && x.Name == y.Name && x.Description == y.Description;
        }

        public int GetHashCode(Analytic obj)
        {
            HashCode hashCode = new HashCode();
            // Adds the same fields Equals compares, so equal objects always produce equal hashes;
            // any field added to one method must be added to the other.
            hashCode.Add(obj.ID);
            hashCode.Add(obj.CreatedAt);
            hashCode.Add(obj.UpdatedAt);
            hashCode.Add(obj.DeletedAt);
            hashCode.Add(obj.ParentId);
            hashCode.Add(obj.AnalyticParentId);
            hashCode.Add(obj.AnalyticTopicId);
            hashCode.Add(obj.AnalyticTypeId);
            hashCode.Add(obj.Name);
            hashCode.Add(obj.Description);
            return hashCode.ToHashCode();
        }
    }
}
