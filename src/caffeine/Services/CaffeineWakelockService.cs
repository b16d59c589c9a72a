/*
 * Default Caffeine service: on create it takes a screen wake lock, bright or dim according to
 * settings_allow_dimming, and holds it without a timeout until OnDestroy releases it. Like
 * CaffeineTimeoutService it shows a foreground notification with ID 1 on caffeine_channel,
 * registers its own screen-off receiver, sets the GlobalVariables flags on create and clears them
 * on destroy. The tile starts it when compatible mode is off and stops it from StopCaffeine; the
 * screen-off receiver stops it when auto-off is on.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Provider;
using AndroidX.Core.App;
using AndroidX.Preference;
using Application = Android.App.Application;

namespace Caffeine.Services
{
    [Service(Name = "moe.ixlalix.caffeine.CaffeineWakelockService", Exported = true, ForegroundServiceType = Android.Content.PM.ForegroundService.TypeSpecialUse)]
    public class CaffeineWakelockService : Service
    {
        private PowerManager.WakeLock? wakeLock;
        private PowerManager? powerManager;
        private Receivers.CaffeineScreenOffReceiver screenOffReceiver = new Receivers.CaffeineScreenOffReceiver();

        public override void OnCreate()
        {
            base.OnCreate();
            if ((int)Build.VERSION.SdkInt >= 26)
            {
                SetupForegroundService();
            }

            // Screen brightness were uncapable of being controlled on Lenovo Xiaoxin Pad 2023
            WakeLockFlags isDimming = PreferenceManager.GetDefaultSharedPreferences(this).GetBoolean("settings_allow_dimming", false)
                ? WakeLockFlags.ScreenDim : WakeLockFlags.ScreenBright;

            powerManager = (PowerManager)GetSystemService("power")!;
            // The dim flag lets the display dim while staying on; the bright flag keeps it at full
            // brightness.
            wakeLock = powerManager.NewWakeLock(isDimming, "Caffeine");

            // Acquired without a timeout, so the lock lasts until OnDestroy releases it.
            wakeLock.Acquire();
            screenOffReceiver.Create();
            GlobalVariables.isCaffeineOn = true;
        }

        public override void OnDestroy()
        {
            base.OnDestroy();

            // Releasing a wake lock that is not held throws, so the release is guarded.
            if (wakeLock.IsHeld)
            {
                wakeLock.Release();
            }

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
                NotificationChannel notificationChannel = new NotificationChannel("caffeine_channel", notificationChannelName, NotificationImportance.Low);
                notificationManager.CreateNotificationChannel(notificationChannel);
            }

            var settingsActivityIntent = new Intent(this, typeof(Activities.SettingsActivity));
            var toggleActivityIntent = new Intent(this, typeof(Activities.ToggleActivity));
            toggleActivityIntent.PutExtra("Status", 0);

            PendingIntent settingsPendingIntent = PendingIntent.GetActivity(this, 0, settingsActivityIntent, PendingIntentFlags.Immutable);
            // Same notification as CaffeineTimeoutService, posted under the same ID and channel.
            PendingIntent togglePendingIntent = PendingIntent.GetActivity(this, 0, toggleActivityIntent, PendingIntentFlags.Immutable | PendingIntentFlags.UpdateCurrent);

            NotificationCompat.Builder notificationBuilder = new NotificationCompat.Builder(this, "caffeine_channel")
                .SetSmallIcon(Resource.Drawable.ic_tile_icon)
                .SetContentTitle(GetString(Resource.String.notification_title))
                .SetContentText(GetString(Resource.String.notification_text))
                .SetShowWhen(false)
                .SetContentIntent(settingsPendingIntent)
                .AddAction(0, GetString(Resource.String.notification_toggle), togglePendingIntent);

            if (!OperatingSystem.IsAndroidVersionAtLeast(31))
            {
                notificationBuilder = notificationBuilder.SetColor(GetColor(Resource.Color.colorAccent));
            }

            // API 34 needs the special-use type that the Service attribute declares.
            if (OperatingSystem.IsAndroidVersionAtLeast(34))
            {
                StartForeground(1, notificationBuilder.Build(), Android.Content.PM.ForegroundService.TypeSpecialUse);
            }
            else
            {
                StartForeground(1, notificationBuilder.Build());
            }
        }
    }
}
