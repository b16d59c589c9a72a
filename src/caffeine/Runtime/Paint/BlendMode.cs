/*
 * Paint blend modes: seventeen members numbered 0 to 16 in declaration order, so inserting one
 * shifts every later stored number.
 */
namespace Caffeine.Runtime.Paint
{
    public enum BlendMode
    {
        AlphaBlend,
        AlphaBlendInverse,
        Premultiplied,
        Additive,
        AdditiveSoft,
        Subtractive,
        SubtractiveSoft,
        Replace,
        ReplaceOriginal,
        ReplaceCustom,
        MultiplyRGBInverse,
        Blur,
        NormalBlend,
        NormalReplace,
        Flow,
        NormalReplaceOriginal,
        NormalReplaceCustom,
    }
}
