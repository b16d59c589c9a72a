/*
 * XR input and device abstractions with their enums. IXRInput exposes head position and heading,
 * and per-hand grip, trigger, button, joystick and laser-pointer reads in pressed, released and
 * held forms, plus haptics. IXRDevice sets foveation and passthrough. Handedness selects the hand
 * a query applies to.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;

namespace Caffeine.XR
{
    public interface IXRInput
    {
        public Vector3 GetPosition();
        /// <summary>
        /// Returns a named tuple: whether the heading policy is enabled, and the heading vector.
        /// </summary>
        public (bool policyEnabled, Vector3 heading) GetHeading();

        public Vector2 RotationInput(Handedness hand);
        public bool GetGripDown(Handedness hand);
        public bool GetGripUp(Handedness hand);
        public bool GetGrip(Handedness hand);
        public bool GetTriggerDown(Handedness hand);
        public bool GetTriggerUp(Handedness hand);
        public bool GetTrigger(Handedness hand);
        /// <summary>
        /// This overload takes a VRTrigger and returns a float instead of the bool of the
        /// one-argument form.
        /// </summary>
        public float GetTrigger(Handedness hand, VRTrigger trigger);
        public Vector2 GetJoystick(Handedness hand, VRJoystick trigger);
        public bool GetButtonDown(Handedness hand, VRButtons button);
        public bool GetButtonUp(Handedness hand, VRButtons button);
        public bool GetButton(Handedness hand, VRButtons button);
        public bool GetBButton();
        public void Haptic(float frequency, float duration, Handedness hand);
        public bool LaserPointerDown(Handedness hand);
        public bool LaserPointerUp(Handedness hand);
        public bool LaserPointer(Handedness hand);
    }

    /// <summary>
    /// Explicit values 0 to 4 follow the level order, so levels can be compared numerically.
    /// </summary>
    public enum FoveatedRenderingLevel
    {
        Off = 0,
        Low = 1,
        Medium = 2,
        High = 3,
        Top = 4
    }

    public interface IXRDevice
    {
        public void SetFoveationLevel(FoveatedRenderingLevel foveationLevel);

        public bool PassthroughSupported { get; }
        public bool PassthroughEnabled { get; set; }
    }

    /// <summary>
    /// Any is 2 and names neither hand specifically.
    /// </summary>
    public enum Handedness
    {
        Right,
        Left,
        Any
    };

    /// <summary>
    /// Trigger and Grip are fixed at 0 and 1; VRButtons lists them first too, so they share those
    /// numbers.
    /// </summary>
    public enum VRTrigger
    {
        Trigger = 0,
        Grip = 1
    }

    public enum VRButtons
    {
        Trigger,
        Grip,
        Primary,
        Secondary,

        Joystick
    }

    public enum VRJoystick
    {
        Joystick
    }
}
