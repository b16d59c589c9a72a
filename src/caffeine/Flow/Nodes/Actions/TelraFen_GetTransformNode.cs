/*
 * A node that resolves a GameObject, from a connected input or from its own field, and outputs
 * that object's Transform through a cached delegate.
 */
using System;
using UnityEngine;
using XNode;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
    [CreateNodeMenu("")]
    public class TelraFen_GetTransformNode : TelraFen_Node
    {
        #region BackingFields
		[Input(typeConstraint = TypeConstraint.Strict, backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override)] public GameObject gameObject;
		[Output] public Transform transform;
        #endregion
        public override Delegate GetDelegate(string fieldName)
        {
            // fieldName is ignored; the Output method is wrapped once and then reused.
            return output ??= Output;
        }
        #region Functions
        private Func<Transform> output;

        public Transform Output()
        {
            // A connected input overwrites the field on each call, even when the connection yields
            // null.
            if (GetInputPort(nameof(gameObject)).Connection != null) gameObject = GetInputValue<GameObject>(nameof(gameObject), null);

            if (gameObject != null)
            {
                // Also stored in the transform field, although the value flows to other nodes
                // through the delegate.
                transform = gameObject.GetComponent<Transform>();
                return transform;
            }

            // A missing GameObject yields a null Transform rather than an exception.
            return null;
        }
        #endregion
    }
}
