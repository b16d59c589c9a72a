/*
 * Base for networked nodes that carry an idString, which is set to a new GUID in the editor when
 * empty; NewID replaces it unconditionally.
 */
using UnityEngine;
using XNode;

namespace Caffeine.Flow.Nodes.Networking
{
    [CreateNodeMenu("")]
    public abstract class TelraFen_NetNode : TelraFen_Node
    {
        public string idString;
        
        public void Awake()
        {
            OnCreate();
        }

        public abstract void InitNetNode(); 

        public void OnCreate()
        {
            // The ID is assigned only outside play mode and only when empty, so an existing ID is
            // kept.
            if (!Application.isPlaying && string.IsNullOrEmpty(idString))
            {
                idString = System.Guid.NewGuid().ToString();
            }
        }
        
        public void NewID()
        {
            idString = System.Guid.NewGuid().ToString();
        }
    }
}
