/*
 * Interaction enumerations: how motion from A to B is carried out, which interactable control is
 * used, and the interaction kind.
 */
namespace Caffeine.Runtime.Interactions
{
    public enum AtoBMotion
    {
        CameraOnly,
        Lerp,
        Animation,
        Interactable,
    }

    public enum InteractableType
    {
        JOYSTICKSLIDER,
        SLIDER,
        GRAB_WHEEL,
        TWIST_ROTATOR,
        JOYSTICK,
        PHYSICAL_PICKABLE,
        FREE_ROTATOR
    }

    /// <summary>
    /// Declared on one line; ROTATION is 0 and DISSECTION is 1.
    /// </summary>
    public enum InterctionType { ROTATION, DISSECTION };
}
