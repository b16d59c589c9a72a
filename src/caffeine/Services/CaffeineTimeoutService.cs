/*
 * Foreground service behind compatible mode: while it exists the system screen-off timeout is
 * raised to int.MaxValue, and on destroy it writes back the value the tile saved under
 * system_screen_off_timeout. It marks Caffeine on in GlobalVariables and runs its own screen-off
 * receiver between OnCreate and OnDestroy. Both Settings.System writes need WRITE_SETTINGS, which
 * the tile checks with CanWrite before starting it.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Provider;
using AndroidX.Core.App;
using Application = Android.App.Application;
using Resource = Caffeine.Resource;

namespace Caffeine.Services
{
    [Service(Name = "moe.ixlalix.caffeine.CaffeineTimeoutService", Exported = true, ForegroundServiceType = Android.Content.PM.ForegroundService.TypeSpecialUse)]
    public class CaffeineTimeoutService : Service
    {
        private readonly ISharedPreferences sharedPreferences = AndroidX.Preference.PreferenceManager.GetDefaultSharedPreferences(Application.Context);
        private readonly Receivers.CaffeineScreenOffReceiver screenOffReceiver = new Receivers.CaffeineScreenOffReceiver();

        public override void OnCreate()
        {
            base.OnCreate();
            if ((int)Build.VERSION.SdkInt >= 26)
            {
                // From API 26 a service started with StartForegroundService must call
                // StartForeground soon after, so the notification is set up before anything else.
                SetupForegroundService();
            }
            // Turn screen off timeout to max
            Settings.System.PutInt(ContentResolver, Settings.System.ScreenOffTimeout, int.MaxValue);
            screenOffReceiver.Create();
            GlobalVariables.isCaffeineOn = true;
        }

        public override void OnDestroy()
        {
            base.OnDestroy();

            // Change back the timeout value
            var oldTimeout = sharedPreferences.GetInt("system_screen_off_timeout", 60000);
            // If the tile never saved a value, the timeout falls back to 60000, one minute.
            Settings.System.PutInt(ContentResolver, Settings.System.ScreenOffTimeout, oldTimeout);

            screenOffReceiver.Destroy();

            GlobalVariables.isCaffeineOn = false;
            GlobalVariables.isTimerActivated = false;
        }

        public override IBinder? OnBind(Intent? intent)
        {
            return null;
        }

        public void SetupForegroundService()
        {
            var notificationChannelName = GetString(Resource.String.caffeine_notification_description);

            NotificationManager notificationManager = (NotificationManager)GetSystemService(NotificationService)!;

            if (OperatingSystem.IsAndroidVersionAtLeast(26))
            {
                // Creating a channel whose ID already exists does not make a second one, so
                // repeated starts reuse caffeine_channel.
                NotificationChannel notificationChannel = new NotificationChannel("caffeine_channel", notificationChannelName, NotificationImportance.Low);
                notificationManager.CreateNotificationChannel(notificationChannel);
            }

            var settingsActivityIntent = new Intent(this, typeof(Activities.SettingsActivity));
            var toggleActivityIntent = new Intent(this, typeof(Activities.ToggleActivity));
            // The toggle action opens ToggleActivity with Status 0; UpdateCurrent replaces the
            // extras of a matching existing PendingIntent.
            toggleActivityIntent.PutExtra("Status", 0);

            PendingIntent settingsPendingIntent = PendingIntent.GetActivity(this, 0, settingsActivityIntent, PendingIntentFlags.Immutable);
            PendingIntent togglePendingIntent = PendingIntent.GetActivity(this, 0, toggleActivityIntent, PendingIntentFlags.Immutable | PendingIntentFlags.UpdateCurrent);

            NotificationCompat.Builder notificationBuilder = new NotificationCompat.Builder(this, "caffeine_channel")
                .SetSmallIcon(Resource.Drawable.ic_tile_icon)
                .SetContentTitle(GetString(Resource.String.notification_title))
                .SetContentText(GetString(Resource.String.notification_text))
                .SetShowWhen(false)
                .SetContentIntent(settingsPendingIntent)
                .AddAction(0, GetString(Resource.String.notification_toggle), togglePendingIntent);

            // An explicit accent color is applied only below API 31.
            if (!OperatingSystem.IsAndroidVersionAtLeast(31))
            {
                notificationBuilder = notificationBuilder.SetColor(GetColor(Resource.Color.colorAccent));
            }

            // From API 34 the foreground service type must be passed and match the special-use
            // type declared in the Service attribute.
            if (OperatingSystem.IsAndroidVersionAtLeast(34))
            {
                StartForeground(1, notificationBuilder.Build(), Android.Content.PM.ForegroundService.TypeSpecialUse);
            } else
            {
                StartForeground(1, notificationBuilder.Build());
            }
        }
    }
}
