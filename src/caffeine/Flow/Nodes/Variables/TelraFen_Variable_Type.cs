/*
 * Two members: Reference is 0, the default, and Variable is 1.
 */
using UnityEngine;

namespace Caffeine.Flow.Nodes.Variables
{
    public enum TelraFen_Variable_Type
    {
        Reference,
        Variable
    }
}
