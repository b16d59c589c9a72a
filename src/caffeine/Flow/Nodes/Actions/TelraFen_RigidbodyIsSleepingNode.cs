/*
 * Reports Rigidbody.IsSleeping through a bool output. Main takes the body from its connection when
 * linked and sets value to the sleep state, or to false when no body is available. GetValue reruns
 * Main on every call made through the delegate from GetDelegate.
 */
namespace Caffeine.Flow.Nodes.Actions
{
    using System;
    using Flow.Nodes;
    using UnityEngine;
    using XNode;

    [Node.CreateNodeMenu("Flow/Actions/Rigidbody/Rigidbody IsSleeping ()")]
    public class TelraFen_RigidbodyIsSleepingNode : TelraFen_UpdatableNode
    {
        [Node.Input(typeConstraint = Node.TypeConstraint.Strict, backingValue = Node.ShowBackingValue.Never, connectionType = Node.ConnectionType.Override)]
public UnityEngine.Rigidbody rigidbody;
[Output] public bool value;
public Func<bool> OutputValue;

        
        public override Delegate GetDelegate(string fieldName)
        {
            OutputValue ??= GetValue;
            return OutputValue;
        }
        
        public bool GetValue()
        {
            Main();
            return value;
        }

        public override void Main()
        {
            if (GetInputPort("rigidbody").Connection != null)
            {
                rigidbody = GetInputValue<UnityEngine.Rigidbody>("rigidbody", default);
            }
            // Unity's overloaded null test also catches a destroyed Rigidbody, so that case yields
            // false rather than throwing.
            if (rigidbody != null)
            {
                value = rigidbody.IsSleeping();
            }
            else
            {
                value = default;
            }
        }
    }
}
