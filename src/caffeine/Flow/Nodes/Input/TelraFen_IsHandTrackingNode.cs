/*
 * Offers a bool output port whose value comes from a delegate on this node.
 */
using System;
using UnityEngine;
using XNode;

namespace Caffeine.Flow.Nodes.Input {

    [Node.CreateNodeMenu ("Flow/Input/IsHandTracking")]
    public class TelraFen_IsHandTrackingNode : TelraFen_Node {
        [Output (ShowBackingValue.Never, ConnectionType.Multiple, TypeConstraint.None, backingValue = ShowBackingValue.Never)] public bool isHandTracking;
        private Func<bool> _isHandTracking;

        public override Delegate GetDelegate (string fieldName) {
            // The ?? assignment builds the delegate on first request and hands back the same one
            // for any fieldName.
            return _isHandTracking ?? (_isHandTracking = IsHandTracking);
        }

        private bool IsHandTracking () {
            return false;
        }
    }
}
