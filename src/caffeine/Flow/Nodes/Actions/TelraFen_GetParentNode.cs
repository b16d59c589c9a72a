/*
 * Outputs the parent Transform of a target on demand, taking the target from the wired port or
 * else the stored field.
 */
using System;
using Newtonsoft.Json.Linq;
using UnityEngine;
using XNode;
using Component = System.ComponentModel.Component;

namespace Caffeine.Flow.Nodes.Actions
{
    [CreateNodeMenu("Flow/Actions/GameObject/Get Parent")]
    public class TelraFen_GetParentNode : TelraFen_Node
    {
        [Input(backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)]
        public Transform target;

        [Output(backingValue = ShowBackingValue.Never)]
        public Transform parent;

        private Func<Transform> parentOutput;
        
        public override Delegate GetDelegate(string fieldName) 
        {
            // The delegate is built once and reused for every output field.
            if (parentOutput == null) parentOutput = GetParent;
            return parentOutput;
        }

        public Transform GetParent()
        {
            if (GetInputPort("target").Connection != null)
            {
                target = GetInputValue<Transform>("target");
            }
            
            // A null target yields null, and so does a root object, whose parent is null.
            if (target == null) return null;
            return target.parent;
        }
    }
}
