/*
 * Offers the mouse position in screen pixels as a Vector2 output; the delegate reads
 * Input.mousePosition on each call and drops its z in the conversion.
 */
using System;
using UnityEngine;
using XNode;

namespace Caffeine.Flow.Nodes.Input {
    [Node.CreateNodeMenu ("Flow/Input/Mouse Position")]
    public class TelraFen_MousePositionNode : TelraFen_Node {

        [SerializeField, Output (ShowBackingValue.Never, ConnectionType.Multiple, TypeConstraint.Strict)] private Vector2 _position;

        public override Delegate GetDelegate (string fieldName) {
            return _getMousePosition;
        }
        private readonly Func<Vector2> _getMousePosition = () => UnityEngine.Input.mousePosition;
    }
}
