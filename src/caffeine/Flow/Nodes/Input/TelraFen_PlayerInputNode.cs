/*
 * Reports a press, hold or release as a bool output, using the first touch on handheld devices and
 * the left mouse button elsewhere. The device check runs on the first Output call and is cached in
 * isTouch. Only the Screen player type is evaluated; other player types, or an input value without
 * a case, read false.
 */
using System;
using Caffeine.XR;
using UnityEngine;
using XNode;

namespace Caffeine.Flow.Nodes.Input {

    [Node.CreateNodeMenu ("Flow/Input/Player Input")]
    public class TelraFen_PlayerInputNode : TelraFen_Node {
        [NodeEnum] public Player playerType;
        [NodeEnum] public InputType input;
        [NodeEnum] public VRButtons controllerButton;
        [NodeEnum] public Handedness hand;
        [Output (ShowBackingValue.Never, ConnectionType.Multiple, TypeConstraint.None, backingValue = ShowBackingValue.Never)] public bool outputValue;
        Func<bool> output;
        bool initialized, isTouch;

        public override Delegate GetDelegate (string fieldName) {
            if (output == null) {
                output = Output;
            }
            return output;
        }
        public bool Output () {

            if (!initialized) {
                // Handheld covers phones and tablets, so those use touch; other device types use
                // the mouse.
                isTouch = SystemInfo.deviceType == DeviceType.Handheld;
                initialized = true;
            }

            switch (playerType) {
                case Player.Screen:
                    switch (input) {
                        case InputType.Down:
                            return ScreenDown ();
                        case InputType.Hold:
                            return ScreenHold ();
                        case InputType.Up:
                            return ScreenUp ();
                    }

                    break;
            }

            return false;
        }
        private bool ScreenDown () {

            if (isTouch) {
                // Only touch index 0 is checked, so a second finger landing while the first is
                // down does not count as a press.
                if (UnityEngine.Input.touchCount > 0 && UnityEngine.Input.GetTouch (0).phase == TouchPhase.Began) {
                    return true;
                }

                return false;
            } else {
                return UnityEngine.Input.GetMouseButtonDown (0);
            }
        }
        private bool ScreenUp () {

            if (isTouch) {
                // Canceled counts along with Ended, so a touch the system aborts still reports a
                // release.
                if (UnityEngine.Input.touchCount > 0 && (UnityEngine.Input.GetTouch (0).phase == TouchPhase.Ended || UnityEngine.Input.GetTouch (0).phase == TouchPhase.Canceled)) {
                    return true;
                }

                return false;
            } else {
                return UnityEngine.Input.GetMouseButtonUp (0);
            }
        }
        private bool ScreenHold () {

            if (isTouch) {
                // Moved and Stationary both count, so dragging keeps the hold true; the Began and
                // Ended frames do not.
                if (UnityEngine.Input.touchCount > 0 && (UnityEngine.Input.GetTouch (0).phase == TouchPhase.Stationary || UnityEngine.Input.GetTouch (0).phase == TouchPhase.Moved)) {
                    return true;
                }

                return false;
            } else {
                return UnityEngine.Input.GetMouseButton (0);
            }
        }
    }
}
