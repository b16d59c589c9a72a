/*
 * Serializable analytic topic, shaped like Analytic but without topic and type ids. ID exposes the
 * Id field for IHasID, ToString shows Name, and only the timestamps are visible in the inspector.
 */
using System;

namespace Caffeine.Runtime.Analytics
{
    [Serializable]
    public class Topic : IHasID
    {
        public uint ID => Id;
        [UnityEngine.HideInInspector]
        public uint Id;
        
        public DateTime CreatedAt;
        public DateTime UpdatedAt;
        public DateTime DeletedAt;
        
        [UnityEngine.HideInInspector]
        public string ParentId;
        
        [UnityEngine.HideInInspector]
        public uint AnalyticParentId;
        
        [UnityEngine.HideInInspector]
        public string Name;
        
        [UnityEngine.HideInInspector]
        public string Description;

        public override string ToString() => Name;
    }
}
