/*
 * Reports Transform.GetSiblingIndex as an int output. Main reads the transform from its connection
 * when linked and stores its index among its parent's children in value. GetValue reruns Main on
 * each call through the delegate from GetDelegate.
 */
namespace Caffeine.Flow.Nodes.Actions
{
    using System;
    using Flow.Nodes;
    using UnityEngine;
    using XNode;

    [Node.CreateNodeMenu("Flow/Actions/Transform/Transform GetSiblingIndex ()")]
    public class TelraFen_TransformGetSiblingIndexNode : TelraFen_UpdatableNode
    {
        [Node.Input(typeConstraint = Node.TypeConstraint.Strict, backingValue = Node.ShowBackingValue.Never, connectionType = Node.ConnectionType.Override)]
public UnityEngine.Transform transform;
[Output] public int value;
public Func<int> OutputValue;

        
        public override Delegate GetDelegate(string fieldName)
        {
            OutputValue ??= GetValue;
            return OutputValue;
        }
        
        public int GetValue()
        {
            Main();
            return value;
        }

        public override void Main()
        {
            if (GetInputPort("transform").Connection != null)
            {
                transform = GetInputValue<UnityEngine.Transform>("transform", default);
            }
            // Example: a transform that is the third child of its parent gives 2. With no
            // transform, value falls back to 0, which is the same value a first child gives.
            if (transform != null)
            {
                value = transform.GetSiblingIndex();
            }
            else
            {
                value = default;
            }
        }
    }
}
