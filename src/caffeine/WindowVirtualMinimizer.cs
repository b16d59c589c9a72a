using System;
using System.Windows;
using System.Windows.Media.Animation;

namespace caffeine
{
    /// <summary>
    /// Closes a window with a short fade instead of a jump: the window is told the virtual
    /// minimize begins and ends (so it can skip saving its faded state), then the action runs.
    /// </summary>
    public static class WindowVirtualMinimizer
    {
        private static readonly TimeSpan kDuration = TimeSpan.FromMilliseconds(200);

        public static void Minimize(Window window, Action completed)
        {
            var virtualWindow = window as IVirtualMinimizeWindow;
            virtualWindow?.BeginVirtualMinimize();
            var fade = new DoubleAnimation(window.Opacity, 0, kDuration);
            fade.Completed += (s, e) =>
            {
                completed?.Invoke();
                virtualWindow?.EndVirtualMinimize();
                window.BeginAnimation(UIElement.OpacityProperty, null);
            };
            window.BeginAnimation(UIElement.OpacityProperty, fade);
        }
    }
}
