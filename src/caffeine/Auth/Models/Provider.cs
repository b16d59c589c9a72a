/*
 * Describes a provider returned by Session, with its display name, SVG icon markup and identifier.
 */
namespace Caffeine.Auth.Models
{
    public class Provider
    {
        public string DisplayName { get; set; }
        public string IconSvg { get; set; }
        public string Identifier { get; set; }
    }
}
