/*
 * A graph node that reads a boolean Animator parameter by name and offers it as an output. Other
 * nodes pull it through the delegate that GetDelegate hands out; each call runs Main, which
 * refreshes the inputs and stores the parameter in value, or false when no Animator is available.
 */
using UnityEngine;
using XNode;
using System;


namespace Caffeine.Flow.Nodes.Actions
{
    [CreateNodeMenu("Flow/Actions/Animator/Animator GetBool (name)")]
    public class TelraFen_AnimatorGetBoolNode :TelraFen_UpdatableNode
    {
        [Input(ShowBackingValue.Never, ConnectionType.Override, typeConstraint = TypeConstraint.Strict)]
        public Animator animator;
	    [Input(ShowBackingValue.Unconnected, ConnectionType.Override, typeConstraint = TypeConstraint.Strict)]
        public string nName;

        [Output] public bool value;

        public Func<bool> OutputValue;

        public override Delegate GetDelegate(string fieldName)
        {
            // Created on the first request and reused after that; fieldName is not consulted, so
            // every request returns this same getter.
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
            var nName_Port = GetInputPort("nName");
            if(nName_Port.Connection !=null)
            {
                this.nName = GetInputValue("nName", this.nName);
            }

            var animator_Port = GetInputPort("animator");
            if(animator_Port.Connection !=null)
            {
                this.animator = GetInputValue("animator", this.animator);
            }

            if(animator != null)
            {
                value = animator.GetBool(nName);
            }
            else
            {
                // False stands in for the parameter whenever no Animator is set.
                value = false;
            }
        }
    }
}
