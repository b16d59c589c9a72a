/*
 * Offers a two-axis movement value as a Vector2 output for the chosen player type, computed fresh
 * each time the cached delegate runs.
 */
using System;
using UnityEngine;
using XNode;
using Caffeine.XR;

namespace Caffeine.Flow.Nodes.Input {
    [Node.CreateNodeMenu ("Flow/Input/Player Input Axis")]
    public class TelraFen_PlayerInputAxisNode : TelraFen_Node {

        [NodeEnum] public Player playerType;
        [NodeEnum] public Handedness hand;
        [Output (ShowBackingValue.Never, ConnectionType.Multiple, TypeConstraint.Strict, backingValue = ShowBackingValue.Never)] public Vector2 outputValue;
        Func<Vector2> output;
        /// <summary>
        /// One delegate serves any fieldName.
        /// </summary>
        public override Delegate GetDelegate (string fieldName) {
            if (output == null) {
                output = Output;
            }
            return output;
        }
        private Vector2 Output () {

            // Only Player.Screen reads the Horizontal and Vertical axes; every other player type
            // falls through to Vector2.zero.
            switch (playerType) {
                case Player.Screen:
                    return new Vector2 (
                        UnityEngine.Input.GetAxis ("Horizontal"),
                        UnityEngine.Input.GetAxis ("Vertical"));
            }

            return Vector2.zero;
        }
    }
}
