// Stand-in for android.provider.Settings: the device's system settings, writable only with the
// write-settings permission the host grants (Device.CanWriteSettings).
using Android.Content;
using Android.Host;

namespace Android.Provider
{
    public sealed class Settings
    {
        public const string ActionManageWriteSettings = "android.settings.action.MANAGE_WRITE_SETTINGS";

        public class SettingNotFoundException : Exception
        {
            public SettingNotFoundException(string name) : base(name) { }
        }

        public sealed class System
        {
            public const string ScreenOffTimeout = "screen_off_timeout";

            /// <summary>
            /// Ignores the context and reads only the host's grant, unlike Android, which checks
            /// the calling app's permission.
            /// </summary>
            public static bool CanWrite(Context context) => Device.CanWriteSettings;

            public static int GetInt(ContentResolver cr, string name) =>
                Device.SystemSettings.TryGetValue(name, out var value) ? value : throw new SettingNotFoundException(name);

            public static bool PutInt(ContentResolver cr, string name, int value)
            {
                if (!Device.CanWriteSettings) throw new Java.Lang.SecurityException("not granted android.permission.WRITE_SETTINGS");
                Device.SystemSettings[name] = value;
                Device.Log($"system setting {name} = {value}");
                return true;
            }
        }
    }
}
