/*
 * Outputs the GameObject that a connected component is attached to, computed whenever a downstream
 * node reads the output.
 */
using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using XNode;
using Component = System.ComponentModel.Component;

namespace Caffeine.Flow.Nodes.Actions
{
    [CreateNodeMenu("Flow/Actions/GameObject/GameObject from Component")]
    public class TelraFen_GameObjectFromComponentNode: TelraFen_Node
    {
        /// <summary>
        /// The inherited constraint lets any component subtype, such as a Transform or a script,
        /// connect here.
        /// </summary>
        [Input(backingValue = ShowBackingValue.Never, typeConstraint = TypeConstraint.Inherited, connectionType = ConnectionType.Override)]
        public UnityEngine.Component inputComponentValue; // Data In
    
        [Output] public GameObject gameObject; // Data Out
        
        public Func<GameObject> GameObjectValue;
    
        public override Delegate GetDelegate(string fieldName)
        {
            // One delegate is built on first use and serves every field name.
            if (GameObjectValue == null) GameObjectValue = GameObject;
            return GameObjectValue;
        }
    
        public GameObject GameObject()
        {
            if (GetInputPort("inputComponentValue").Connection != null)
            {
                // The result is kept in the field, so after the port is disconnected the last
                // object found is still returned.
                gameObject = GetInputValue<UnityEngine.Component>("inputComponentValue").gameObject;
            }

            return gameObject;
        }
    }
}
