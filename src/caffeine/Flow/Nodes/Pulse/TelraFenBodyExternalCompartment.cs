/*
 * Body regions and organs that can be chosen as a compartment, covering limbs, skin, muscle,
 * lungs, brain, major vessels and abdominal organs.
 */
namespace Caffeine.Flow.Nodes.Pulse
{
    public enum TelraFenBodyExternalCompartment
    {
        RightArm,
        LeftArm,
        RightLeg,
        LeftLeg,
        Skin,
        Muscle,
        LeftLung,
        RightLung,
        Brain,
        Aorta,
        VenaCava,
        RightKidney,
        LeftKidney,
        Liver,
        Spleen,
        Splanchnic,
        SmallIntestine,
        LargeIntestine
    }
}
