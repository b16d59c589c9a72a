using System;
using System.Runtime.InteropServices;

namespace caffeine
{
    /// <summary>
    /// Asks Windows to send WM_DEVICECHANGE to a window for every device interface that arrives
    /// or leaves, so plugged and unplugged cameras and microphones are noticed.
    /// </summary>
    public static class USBUtilities
    {
        private const int DBT_DEVTYP_DEVICEINTERFACE = 5;
        private const int DEVICE_NOTIFY_WINDOW_HANDLE = 0;
        private const int DEVICE_NOTIFY_ALL_INTERFACE_CLASSES = 4;

        [StructLayout(LayoutKind.Sequential)]
        private struct DEV_BROADCAST_DEVICEINTERFACE
        {
            public int dbcc_size;
            public int dbcc_devicetype;
            public int dbcc_reserved;
            public Guid dbcc_classguid;
            public short dbcc_name;
        }

        [DllImport("user32.dll", SetLastError = true)]
        private static extern IntPtr RegisterDeviceNotification(IntPtr recipient, ref DEV_BROADCAST_DEVICEINTERFACE filter, int flags);

        [DllImport("user32.dll")]
        private static extern bool UnregisterDeviceNotification(IntPtr handle);

        /// <summary>
        /// Holds only the latest registration.
        /// </summary>
        private static IntPtr _notificationHandle = IntPtr.Zero;

        public static void RegisterUsbDeviceNotification(IntPtr windowHandle)
        {
            var filter = new DEV_BROADCAST_DEVICEINTERFACE { dbcc_devicetype = DBT_DEVTYP_DEVICEINTERFACE };
            // Windows reads dbcc_size to know the filter's layout, so it must be the marshalled
            // size of the whole struct.
            filter.dbcc_size = Marshal.SizeOf(filter);
            // With all interface classes, dbcc_classguid is ignored. A failed call returns zero,
            // which is stored, and Unregister then does nothing.
            _notificationHandle = RegisterDeviceNotification(windowHandle, ref filter, DEVICE_NOTIFY_WINDOW_HANDLE | DEVICE_NOTIFY_ALL_INTERFACE_CLASSES);
        }

        public static void UnregisterUsbDeviceNotification()
        {
            if (_notificationHandle != IntPtr.Zero)
            {
                UnregisterDeviceNotification(_notificationHandle);
                // Cleared so a second call does nothing.
                _notificationHandle = IntPtr.Zero;
            }
        }
    }
}
