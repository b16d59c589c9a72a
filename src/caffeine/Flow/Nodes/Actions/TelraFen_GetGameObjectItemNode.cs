/*
 * Reads the GameObject at a given position in a connected list and outputs it, computed each time
 * a downstream node asks.
 */
using UnityEngine;
using System.Collections.Generic;
using XNode;
using System;

namespace Caffeine.Flow.Nodes.Actions
{
    [CreateNodeMenu("Flow/Actions/GameObject/Get GameObject Item")]
    public class TelraFen_GetGameObjectItemNode : TelraFen_Node
    {
        [Input(backingValue = ShowBackingValue.Never, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)]
        public List<GameObject> list;

        [Input(backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)]
        public int index;

        [Output] public GameObject item;

        public Func<GameObject> OutputValue;

        public override Delegate GetDelegate(string fieldName)
        {
            if (OutputValue == null) OutputValue = GetItem;
            return OutputValue;
        }

        public GameObject GetItem()
        {
            if (GetInputPort("index").Connection != null)
            {
                // A wired index replaces the stored one and stays in the field, so the inspector
                // shows the last index used.
                index = GetInputValue<int>("index");
            }
            
            if (GetInputPort("list").Connection != null)
            {
                List<GameObject> listGameObject = GetInputValue<List<GameObject>>("list");
                // The bound is strictly below Count: with three items, indices 0 to 2 are read and
                // index 3 falls through to null.
                if(listGameObject != null && index < listGameObject.Count)
                {
                    return listGameObject[index];
                }
            }

            // A missing connection, a null list and an out-of-range index all yield null.
            return null;
        }
    }
}
