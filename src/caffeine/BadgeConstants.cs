/*
 * Holds badge names as string constants, each value spelled exactly as its name.
 */
namespace caffeine {
  static class BadgeConstants {
    public const string CASTER   = "CASTER";
    public const string PARTNER1 = "PARTNER1";
    public const string PARTNER2 = "PARTNER2";
    public const string PARTNER3 = "PARTNER3";
    public const string VERIFIED = "VERIFIED";
  } // class
} // namespace
