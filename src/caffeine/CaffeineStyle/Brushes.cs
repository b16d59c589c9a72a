/*
 * Shared static brushes: a grey for disabled text, and one blue in two forms, fully opaque and
 * with alpha 0xcc so it is partly transparent.
 */
using System.Windows.Media;

namespace caffeine.CaffeineStyle
{
    class Brushes
    {
        public static SolidColorBrush DisabledText { get; } = new SolidColorBrush(
            Color.FromArgb(0xff, 168, 168, 168));
        public static SolidColorBrush CaffeineBlue { get; } = new SolidColorBrush(
            Color.FromArgb(0xff, 0, 0xa3, 0xd7));
        public static SolidColorBrush CaffeineBlueTransparent { get; } = new SolidColorBrush(
            Color.FromArgb(0xcc, 0, 0xa3, 0xd7));
    }
}
