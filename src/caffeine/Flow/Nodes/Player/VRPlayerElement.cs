/*
 * Parts of the VR player rig: headset, hands, hand models and pointers.
 */
namespace Caffeine.Flow.Nodes.Player
{
    public enum VRPlayerElement
    {
        VRRig,
        Headset,
        RightHand,
        LeftHand,
        RightHandModel,
        LeftHandModel,
        RightHandPointer,
        LeftHandPointer
    }
}
