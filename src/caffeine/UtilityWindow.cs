/*
 * Hosts a tiny, off-screen window that is never activated and exists only to receive system
 * notifications. Its constructor installs an out-of-context hook for foreground-window changes.
 * While CaffeineUser.User is set, the hook raises the static WindowDidComeForward event with the
 * new foreground handle. Once the HWND exists, the window registers for USB device notifications.
 * Each WM_DEVICECHANGE ensures a recurring check timer is running, and arrivals and removals push
 * a deadline two seconds ahead. The timer calls AudioVisualDevices.DevicesChanged once the
 * deadline has passed, then removes itself. Closing the window removes both the hook and the USB
 * registration.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;

namespace caffeine
{
    internal class UtilityWindow : Window
    {
        public delegate void WindowDidComeForwardDelegate(IntPtr handle);
        public static event WindowDidComeForwardDelegate WindowDidComeForward;

        #region Intercept window messages for device notifications and process messages.

        const int WINEVENT_INCONTEXT = 4;
        const int WINEVENT_OUTOFCONTEXT = 0;
        const int WINEVENT_SKIPOWNPROCESS = 2;
        const int WINEVENT_SKIPOWNTHREAD = 1;

        const int EVENT_SYSTEM_FOREGROUND = 3;

        delegate void WinEventDelegate(IntPtr winEventHook, uint eventType, IntPtr hwnd, int obj, int child, uint eventThread, uint eventTime);

        [DllImport("user32.dll")]
        static extern IntPtr SetWinEventHook(uint eventMin, uint eventMax, IntPtr hmodWinEventProc, WinEventDelegate fnWinEventProc, uint process, uint idThread, uint dwFlags);

        [DllImport("user32.dll")]
        static extern bool UnhookWinEvent(IntPtr winEventHook);
        #endregion

        /// <summary>
        /// The tick period is just over the two-second settle delay, so a single arrival is
        /// normally reported on the first tick. An event at 0 s sets the deadline to 2.0 s, and the
        /// tick at 2.02 s passes it.
        /// </summary>
        static TimeSpan kDeviceChangedInterval = TimeSpan.FromMilliseconds(2020);

        private IntPtr _windowHandle;
        private CaffeineTimer _timer;
        /// <summary>
        /// Holding the delegate in a field keeps it reachable while native code holds the callback.
        /// A delegate passed inline could be garbage-collected while the hook is still installed.
        /// </summary>
        private WinEventDelegate _delegate = _EventCallback;
        private IntPtr _eventHook;

        internal UtilityWindow()
        {
            Top = -100;
            Left = -100;
            WindowStyle = WindowStyle.ToolWindow;
            ShowInTaskbar = false;
            ShowActivated = false;

            Width = 1;
            Height = 1;

            Closed += USBWindow_Closed;

            // With process and thread set to 0, the out-of-context hook receives foreground
            // changes from all processes. The callback is delivered through the message loop of
            // the thread that installed the hook.
            _eventHook = SetWinEventHook(EVENT_SYSTEM_FOREGROUND, EVENT_SYSTEM_FOREGROUND, IntPtr.Zero, _delegate, 0, 0, WINEVENT_OUTOFCONTEXT);
        }

        private List<System.Action> _lst = new List<System.Action>();

        private DateTime _updateDevicesDate = DateTime.MinValue;

        static private void _EventCallback(IntPtr eventHook, uint eventType, IntPtr hwnd, int obj, int child, uint eventThread, uint eventTime)
        {
            if (CaffeineUser.User == null)
            {
                return;
            }
            WindowDidComeForward?.Invoke(hwnd);
        }

        private void USBWindow_Closed(object sender, EventArgs e)
        {
            UnhookWinEvent(_eventHook);

            USBUtilities.UnregisterUsbDeviceNotification();
        }

        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);

            var handle = new System.Windows.Interop.WindowInteropHelper(this).Handle;
            HwndSource hwndSource = HwndSource.FromHwnd(handle);
            if (hwndSource != null)
            {
                _windowHandle = hwndSource.Handle;

                hwndSource.AddHook(HwndHandler);

                // Registration needs this window's HWND, which exists only from
                // OnSourceInitialized onward.
                USBUtilities.RegisterUsbDeviceNotification(_windowHandle);
            }
        }

        private IntPtr HwndHandler(IntPtr hwnd, int msg, IntPtr wparam, IntPtr lparam, ref bool handled)
        {
            const int WM_DEVICECHANGE = 0x0219;
            const int DBT_DEVICEARRIVAL = 0x8000;
            const int DBT_DEVICEREMOVECOMPLETE = 0x8004;

            switch (msg)
            {
                case WM_DEVICECHANGE:
                    {
                        int devicePathCode = (int)wparam;

                        if (devicePathCode == DBT_DEVICEARRIVAL || devicePathCode == DBT_DEVICEREMOVECOMPLETE)
                        {
                            lock (this)
                            {
                                _updateDevicesDate = DateTime.Now.AddSeconds(2.0);
                            }
                        }

                        // An existing timer is reused, so a burst of events only moves the
                        // deadline. A second arrival at 1.5 s pushes the deadline to 3.5 s: the
                        // tick at 2.02 s skips, and the tick at 4.04 s reports.
                        if (_timer == null)
                        {
                            _timer = CaffeineTimer.RegisterTimer(kDeviceChangedInterval, _DevicesChanged, System.Windows.Threading.DispatcherPriority.Normal, true);
                        }
                    }
                    break;
            }

            // Leaving handled false lets the message continue to normal processing.
            handled = false;

            return IntPtr.Zero;
        }

        private void _DevicesChanged(Object sender, EventArgs e)
        {
            lock (this)
            {
                if (_updateDevicesDate != null)
                {
                    // A WM_DEVICECHANGE with any other code starts the timer without setting a
                    // deadline. The MinValue deadline has then already passed, so the first tick
                    // reports.
                    if (DateTime.Now.CompareTo(_updateDevicesDate) > 0)
                    {
                        AudioVisualDevices.DevicesChanged();

                        // Stopping and dropping the timer lets the next device message start a
                        // fresh one.
                        _timer.Invalidate();

                        _timer = null;

                        _updateDevicesDate = DateTime.MinValue;
                    }
                }
            }
        }
    }
}
