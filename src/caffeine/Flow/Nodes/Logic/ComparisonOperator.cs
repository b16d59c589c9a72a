/*
 * Operators for combining booleans or for comparing two values by equality or order.
 */
using UnityEngine;
using XNode;
using Caffeine.Runtime.Core.Models;


namespace Caffeine.Flow.Nodes.Logic
{
    public enum ComparisonOperator
    {
        And,
        Or,
        Equal,
        GreaterThan,
        LessThan
    }
}
