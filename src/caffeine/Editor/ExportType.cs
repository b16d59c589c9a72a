/*
 * Kinds of export available, with Scene as the only member.
 */
namespace Caffeine.Editor
{
    public enum ExportType
    {
        Scene
    }
}
