/*
 * Inserts a GameObject into a list supplied by another node each time the event flow runs this
 * node. Connected inputs overwrite the stored fields before use. An unconnected index therefore
 * keeps its inspector value, while the list must be connected or nothing is inserted.
 */
using UnityEngine;
using System.Collections.Generic;
using XNode;
using System;

namespace Caffeine.Flow.Nodes.Actions
{
    [CreateNodeMenu("Flow/Actions/GameObject/Add GameObject Item")]
    public class TelraFen_AddGameObjectItemNode : TelraFen_UpdatableNode
    {
        [Input(backingValue = ShowBackingValue.Never, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)]
        public List<GameObject> list;

        [Input(backingValue = ShowBackingValue.Never, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)]
        public GameObject Item;

        [Input(backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)]
        public int index;
        public override void Main()
        {
            if (GetInputPort("index").Connection != null)
            {
                index = GetInputValue<int>("index");
            }
            if (GetInputPort("Item").Connection != null)
            {
                Item = GetInputValue<GameObject>("Item");
            }
            if (GetInputPort("list").Connection != null)
            {
                List<GameObject> listGameObject = GetInputValue<List<GameObject>>("list");
                // The index may equal Count, which appends: with three items, index 3 adds a
                // fourth at the end. A null list or a larger index leaves the list as it was.
                if(listGameObject != null && index <= listGameObject.Count)
                {
                    listGameObject.Insert(index, Item);
                }
            }
        }
    }
}
