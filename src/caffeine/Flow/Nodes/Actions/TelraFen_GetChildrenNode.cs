/*
 * Outputs the GameObjects directly under a parent object. The parent comes from the connected
 * port, or else from the stored field. A new list is built on each call, and the function is
 * cached on the first GetDelegate call.
 */
namespace Caffeine.Flow.Nodes.Actions
{
    using System;
    using System.Collections.Generic;
    using UnityEngine;
    using XNode;

    [Node.CreateNodeMenu("Flow/Actions/GameObject/Get Children")]
    public class TelraFen_GetChildrenNode : TelraFen_Node
    {
        [Input(typeConstraint = TypeConstraint.Strict, backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override)]
        public GameObject parent;
        [Output] public List<GameObject> children;

        public Func<List<GameObject>> childrenOutput;
        public override Delegate GetDelegate(string fieldName) => childrenOutput ??= ChildrenOutput;

        public List<GameObject> ChildrenOutput()
        {
            // A connected value overwrites the serialized field, so the field keeps the last
            // parent that was read.
            if (GetInputPort("parent").Connection != null) parent = GetInputValue("parent", default(GameObject));
            if (parent != null)
            {
                var c = new List<GameObject>();
                // Looping over a Transform visits only its direct children. Grandchildren are not
                // included, and the list keeps the hierarchy order.
                foreach (Transform child in parent.transform)
                {
                    c.Add(child.gameObject);
                }
                return c;
            }
            else return null;
        }
    }
}
