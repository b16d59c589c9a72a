/*
 * Declares an updatable node carrying a frequency input, a duration input and a hand choice.
 */
using Caffeine.Flow.Nodes.Actions;
using UnityEngine;
using XNode;
using Caffeine.XR;
namespace Caffeine.Flow.Nodes.Input {
    [Node.CreateNodeMenu ("Flow/Input/Player Input Haptics (XR)")]
    public class TelraFen_PlayerInputHapticsNode : TelraFen_UpdatableNode {

        /// <summary>
        /// Override lets one connection feed the port at a time; while the port is unconnected, the
        /// inline value is shown.
        /// </summary>
        [Input (ShowBackingValue.Unconnected, ConnectionType.Override, TypeConstraint.Strict, backingValue = ShowBackingValue.Unconnected)] public float frequency;
        [Input (ShowBackingValue.Unconnected, ConnectionType.Override, TypeConstraint.Strict, backingValue = ShowBackingValue.Unconnected)] public float duration;
        [NodeEnum] public Handedness hand;

        public override void Main () {
        }
    }
}
