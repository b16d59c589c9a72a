/*
 * Outputs the tag text held by a TelraFen_Tag component on a GameObject, computed whenever a
 * downstream node reads the tag output.
 */
using System;
using Caffeine.Flow.Scripts;
using Newtonsoft.Json.Linq;
using UnityEngine;
using XNode;

namespace Caffeine.Flow.Nodes.Actions
{
    [CreateNodeMenu("Flow/Actions/GameObject/Get Tag")]
    public class TelraFen_GetTagNode: TelraFen_Node
    {
        [Input(backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)]
        public GameObject gameObject;
    
    
        [Output] public string tag;

        public Func<string> OutputTagValue;

        public override Delegate GetDelegate(string fieldName)
        {
            // The delegate is created on first request and then returned for every field name.
            if (OutputTagValue == null) OutputTagValue = GetTagValue;
            return OutputTagValue;
        }

        /// <summary>
        /// Reads only the first TelraFen_Tag component. Objects with several tags report just that one.
        /// </summary>
        public string GetTagValue()
        {
            if (GetInputPort("gameObject").Connection != null)
            {
                // A wired object overwrites the stored field and stays there after the port is
                // disconnected.
                gameObject = GetInputValue<GameObject>("gameObject");
            }
            
            if(gameObject != null)
            {
                TelraFen_Tag tagScript = gameObject.GetComponent<TelraFen_Tag>();
                if(tagScript != null)
                {
                    return tagScript.tag;
                }
            }
        
            // A missing object and a missing tag component both give an empty string, not null.
            return "";
        }
    }
}
