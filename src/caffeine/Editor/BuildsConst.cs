/*
 * Holds the group label string for the cross platform publish section.
 */
namespace Caffeine.Editor
{
    public static class BuildsConst
    {
        public const string kFirstBoxGroup = "Cross Platform Publish";
    }
}
