/*
 * Reads one key through Unity's legacy Input class and offers the result as a bool output; the
 * input setting picks held, pressed this frame, or released this frame.
 */
using System;
using UnityEngine;
using XNode;


namespace Caffeine.Flow.Nodes.Input {
    [Node.CreateNodeMenu ("Flow/Input/Input Key")]
    public class TelraFen_InputKeyNode : TelraFen_Node {
        [NodeEnum] public GetInput input;
        [NodeEnum] public KeyCode key;
        [Output (ShowBackingValue.Never, ConnectionType.Multiple, TypeConstraint.Strict, backingValue = ShowBackingValue.Never)] public bool outputValue;

        Func<bool> output;
        /// <summary>
        /// The delegate is made once and returned for any fieldName, as the node has one output.
        /// </summary>
        public override Delegate GetDelegate (string fieldName) {
            if (output == null) {
                output = Output;
            }
            return output;
        }
        public bool Output () {
            switch (input) {
                case GetInput.Get:
                    return UnityEngine.Input.GetKey (key);
                case GetInput.GetDown:
                    return UnityEngine.Input.GetKeyDown (key);
                case GetInput.GetUp:
                    return UnityEngine.Input.GetKeyUp (key);
                // A GetInput value without a case reads false.
                default:
                    return false;
            }
        }
    }
}
