using System;
using System.Windows;

namespace caffeine
{
    /// <summary>
    /// Controls the visibility and state of the Caffeine main window.
    /// </summary>
    public class CaffeineMainWindowController
    {
        public static CaffeineMainWindow MainWindow { get; internal set; } = null;

        /// <summary>
        /// Ensure that the Caffeine main window is visible. 
        ///
        /// If the main window is not visible, create it and display it.
        /// If the main window is minimized, restore it.
        /// If the main window is visible but behind other windows, elevate it to the top.
        /// </summary>
        public static void ShowMainWindow()
        {
            // The whole action runs on the UI dispatcher, so this method can be called from any
            // thread.
            Action showAction = () =>
            {
                // The window is never created without a signed-in user. The call is logged and
                // skipped instead.
                if (CaffeineUser.User == null)
                {
                    Log.Error("Trying to show main window without a user");
                    return;
                }
                if (MainWindow == null)
                {
                    MainWindow = new CaffeineMainWindow();
                }
                else if (MainWindow.WindowState == WindowState.Minimized)
                {
                    // A minimized window is restored before Show, because Show on its own leaves
                    // it minimized.
                    MainWindow.WindowState = WindowState.Normal;
                }

                MainWindow.Show();
                // Force to the topmost position. A simple call to Activate() did not do it--the window
                // would almost be at the top, allowing other windows to potentially overlap it.
                MainWindow.Topmost = true;
                // Switching Topmost on and back off brings the window to the front without leaving
                // it pinned above other apps.
                MainWindow.Topmost = false;
            };
            Application.Current.Dispatcher.BeginInvoke(showAction);
        }

        /// <summary>
        /// Closes the Caffeine main window if the main window is visible.
        /// </summary>
        public static void CloseMainWindow()
        {
            // This check runs on the calling thread, not on the dispatcher. MainWindow is not set
            // back to null here after the close.
            if (MainWindow != null)
                WindowVirtualMinimizer.Minimize(MainWindow, () => { MainWindow.Close(); BroadcastManager.MainWindowDidClose(); });
        }

        /// <summary>
        /// Notifies the Caffeine main window that a game was hooked or closed.
        /// Does nothing if the main window does not exist.
        /// </summary>
        public static void GameDidHookOrClose()
        {
            if (MainWindow != null)
            {
                MainWindow.GameDidHookOrClose();
            }
        }
    }
}
