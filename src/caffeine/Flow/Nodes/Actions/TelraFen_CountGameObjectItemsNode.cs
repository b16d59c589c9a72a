/*
 * Outputs how many GameObjects a connected list holds, computed each time a downstream node reads
 * the count output.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using UnityEngine;
using XNode;

namespace Caffeine.Flow.Nodes.Actions
{
    [CreateNodeMenu("Flow/Actions/GameObject/Count GameObject Items")]
    public class TelraFen_CountGameObjectItemsNode: TelraFen_Node
    {
        [Input(backingValue = ShowBackingValue.Never, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)]
        public List<GameObject> list;
        
        [Output] public int count;
        
        public Func<int> OutputValue;

        public override Delegate GetDelegate(string fieldName)
        {
            // The delegate is created once, on the first request, and returned for every field
            // name.
            if (OutputValue == null) OutputValue = GetCount;
            return OutputValue;
        }

        public int GetCount()
        {
            if (GetInputPort("list").Connection != null)
            {
                List<GameObject> listGameObject = GetInputValue<List<GameObject>>("list");
                if (listGameObject != null)
                {
                    return  listGameObject.Count;
                }
            }

            // An unconnected port and a null list both report 0, so they can't be told apart from
            // an empty list.
            return 0;
        }
    }
}
