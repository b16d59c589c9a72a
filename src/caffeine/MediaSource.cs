/*
 * Base type holding a Name that only subclasses can set.
 */
using System.Runtime.Serialization;

namespace caffeine
{
    [System.Runtime.Serialization.DataContractAttribute()]
    public class MediaSource
    {
        public string Name { get; protected set; }
    }
}
