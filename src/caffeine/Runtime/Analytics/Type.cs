/*
 * Plain serializable analytic type record; inside this namespace, its name takes precedence over
 * System.Type.
 */
using System;

namespace Caffeine.Runtime.Analytics
{
    [Serializable]
    public class Type
    {
        public uint ID { get; set; }
        public DateTime CreatedAt { get; set; }
        public DateTime UpdatedAt { get; set; }
        public DateTime DeletedAt { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
    }
}
