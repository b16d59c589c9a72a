/*
 * Converts a GameObject's world position to screen coordinates of the main camera and outputs it
 * as a Vector3.
 */
using System;
using Newtonsoft.Json.Linq;
using UnityEngine;
using XNode;

namespace Caffeine.Flow.Nodes.Actions
{
    [CreateNodeMenu("Flow/Actions/GameObject/Get Screen Position")]
    public class TelraFen_GetScreenPositionNode : TelraFen_Node
    {
        [Input(backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)]
        public GameObject gameObject;
        [Output] public Vector3 pos;
        
        /// <summary>
        /// As an expression-bodied property, this creates a new delegate on each access rather than
        /// caching one.
        /// </summary>
        private Func<Vector3> _getPosition => GetScreenPosition;
        
        public override Delegate GetDelegate(string fieldName) => _getPosition;
        private Vector3 GetScreenPosition()
        {
            gameObject = GetInputPort("gameObject").IsConnected ? GetInputValue<GameObject>("gameObject") : gameObject;
            
            if (Camera.main != null && gameObject != null)
            {
                // X and y are pixels, and z is the distance from the camera in world units,
                // negative behind it.
                return Camera.main.WorldToScreenPoint(gameObject.transform.position);
            }

            // Without a main camera or an object, the zero vector is returned.
            return new Vector3() ;
        }
    }
}
