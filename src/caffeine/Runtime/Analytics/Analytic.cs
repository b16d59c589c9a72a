/*
 * Serializable record of one analytic: its timestamps, parent, topic and type ids, name and
 * description. ID exposes the Id field for IHasID, and ToString returns Name so the object
 * displays by name.
 */
using System;

namespace Caffeine.Runtime.Analytics
{
    [Serializable]
    public class Analytic : IHasID
    {
        public uint ID => Id;
        [UnityEngine.HideInInspector]
        public uint Id;
        
        /// <summary>
        /// Only the three timestamps show in the Unity inspector; every other field is hidden.
        /// </summary>
        public DateTime CreatedAt;
        public DateTime UpdatedAt;
        public DateTime DeletedAt;
        
        [UnityEngine.HideInInspector]
        public string ParentId;
        
        [UnityEngine.HideInInspector]
        public uint AnalyticParentId;
        
        [UnityEngine.HideInInspector]
        public uint AnalyticTopicId;
        
        [UnityEngine.HideInInspector]
        public uint AnalyticTypeId;
        
        [UnityEngine.HideInInspector]
        public string Name;
        
        [UnityEngine.HideInInspector]
        public string Description;

        public override string ToString() => Name;
    }
}
