using System;
using Caffeine.Flow.Scripts;
using Newtonsoft.Json.Linq;
using UnityEngine;
using XNode;

namespace Caffeine.Flow.Nodes.Actions
{
    [CreateNodeMenu("Flow/Actions/GameObject/Compare Tag")]
    public class TelraFen_CompareTagNode: TelraFen_Node
        {
            [Input(backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)]
            public string Tag;
            [Input(backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)]
            public GameObject gameObject;

            [Output(backingValue = ShowBackingValue.Never)]
            public bool equal;

            private Func<bool> output;
            
            public override Delegate GetDelegate(string fieldName) 
            {
                if (output == null)
                {
                    output = Output;
                }
                return output;
            }

            /// <summary>
            /// True when any TelraFen_Tag component on the object has a tag equal to Tag. The
            /// comparison is exact and case-sensitive.
            /// </summary>
            public bool Output()
            {
                bool eq = false;
                
                if (GetInputPort("gameObject").Connection != null)
                {
                    gameObject = GetInputValue<GameObject>("gameObject");
                }
                
                if (GetInputPort("Tag").Connection != null)
                {
                    Tag = GetInputValue<string>("Tag");
                }

                // A null object, or a null or empty Tag, always gives false.
                if (gameObject != null && !string.IsNullOrEmpty(Tag))
                {
                    // Looks at every TelraFen_Tag on the object, not only the first one, so one object
                    // can hold several tags.
                    TelraFen_Tag[] tags = gameObject.GetComponents<TelraFen_Tag>();
                    foreach (var tag in tags)
                    {
                        if (tag.tag == Tag) eq = true;
                    }
                }

                return eq;
            }
        }
}
