/*
 * Quick Settings tile that toggles Caffeine by starting CaffeineWakelockService or, in compatible
 * mode, CaffeineTimeoutService, and shows a countdown in the tile text. OnClick decides between
 * starting, stopping and advancing a preset timer; StartCaffeine launches the service plus a
 * one-second tick loop on the shared main-thread handler, and StopCaffeine stops both services and
 * clears that handler. Running state lives in GlobalVariables, which the services and screen-off
 * receiver also write, so the tile rereads it in UpdateTile whenever it starts listening. Times
 * are milliseconds throughout.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Provider;
using Android.Service.QuickSettings;
using static Android.Service.QuickSettings.TileService;

namespace Caffeine.Services
{
    [Service(Name = "moe.ixlalix.caffeine.CaffeineTileService", Exported = true, Label = "@string/app_name", Icon = "@drawable/ic_tile_default", Permission = "android.permission.BIND_QUICK_SETTINGS_TILE")]
    [IntentFilter(["android.service.quicksettings.action.QS_TILE"])]
    public class CaffeineTileService : TileService
    {
        private readonly ISharedPreferences sharedPreferences = AndroidX.Preference.PreferenceManager.GetDefaultSharedPreferences(Android.App.Application.Context);

        /// <summary>
        /// Tick body built in StartCaffeine; it reposts itself through GlobalVariables.handler.
        /// </summary>
        private Action tickAction;
        /// <summary>
        /// Length of the current run in milliseconds; 0 means no limit, and the tick loop then only
        /// polls.
        /// </summary>
        private int totalCountdown;
        /// <summary>
        /// Milliseconds left; OnClick compares it with totalCountdown to measure how long the run
        /// has lasted.
        /// </summary>
        private int currentCountdown;

        public override void OnTileAdded()
        {
            base.OnTileAdded();
            UpdateTile();
        }

        public override void OnStartListening()
        {
            base.OnStartListening();
            UpdateTile();
            // Becaues the GlobalVariable's update is makeshift, we can only say it's accurate if caffeine is off, thus we only need caffeine off to be accurate.
            if (!GlobalVariables.isCaffeineOn)
            {
                // Normal screen off timeout is 60000 (1 minute), and auto-match-brightness playboys might have a lower screen off timeout
                // for minimal use-cases, I think we should keep these higher screen timeouts by default, to not interrupt their actions.
                if (sharedPreferences.GetBoolean("settings_compatible_mode", false))
                {
                    var currentTimeout = Settings.System.GetInt(ContentResolver, Settings.System.ScreenOffTimeout);

                    // Save the timeout value to SharedPreferences unless it is still raised, otherwise restore the saved value
                    if (currentTimeout <= 1800000)
                    {
                        sharedPreferences.Edit().PutInt("system_screen_off_timeout", currentTimeout).Apply();
                    }
                    else if (Settings.System.CanWrite(this))
                    {
                        // Values above 1800000 (30 minutes), such as the int.MaxValue
                        // CaffeineTimeoutService writes, are replaced by the saved value, or 60000
                        // when none is stored; the write needs WRITE_SETTINGS, hence the CanWrite
                        // check.
                        currentTimeout = sharedPreferences.GetInt("system_screen_off_timeout", 60000);
                        Settings.System.PutInt(ContentResolver, Settings.System.ScreenOffTimeout, currentTimeout);
                    }
                }
            }
        }
        public override void OnClick()
        {
            base.OnClick();

            int config_timer;

            try
            {
                // A blank or non-numeric settings_timer becomes -1, the preset-cycling mode; the
                // default "0" means no limit.
                config_timer = int.Parse(sharedPreferences.GetString("settings_timer", "0"));
            }
            catch
            {
                config_timer = -1;
            }

            if (GlobalVariables.isCaffeineOn)
            {
                // In preset-cycling mode a tap within 5000 ms of the last start or step advances
                // 5, 10, 30, 60 minutes, then unlimited; a later tap, a tap during an unlimited
                // run, or a tap in any other mode stops Caffeine.
                if (config_timer.Equals(-1) && GlobalVariables.isTimerActivated)
                {
                    if (!((totalCountdown - currentCountdown) > 5000) && !totalCountdown.Equals(0)) // If Caffeine has been on for less than 5000ms thus moving to the next preset time
                    {
                        switch (totalCountdown)
                        {
                            case 300000:
                                totalCountdown = 600000;
                                break;
                            case 600000:
                                totalCountdown = 1800000;
                                break;
                            case 1800000:
                                totalCountdown = 3600000;
                                break;
                            case 3600000:
                                totalCountdown = 0;
                                SetTileTitle("∞");
                                break;
                        }
                        currentCountdown = totalCountdown;
                        if (!totalCountdown.Equals(0))
                        {
                            // Two seconds after starting at 300000, a tap sets 600000 and shows
                            // FormatTime(599999), "09:59", until the running tick loop continues
                            // from the new value.
                            SetTileTitle(FormatTime(currentCountdown - 1));
                        }
                    }
                    else
                    {
                        StopCaffeine();
                    }
                }
                else
                {
                    StopCaffeine();
                }
            }
            else
            {
                // -1 starts the preset cycle at five minutes (300000); any other value is used as
                // the run length as given.
                totalCountdown = config_timer;
                if (config_timer.Equals(-1))
                {
                    totalCountdown = 300000;
                }

                // Until the instructions are dismissed a tap opens SettingsActivity instead of
                // starting; API 34 requires the PendingIntent overload of
                // StartActivityAndCollapse.
                if (!sharedPreferences.GetBoolean("key_instructions_dismissed", false))
                {
                    var settingsActivityIntent = new Intent(Android.App.Application.Context, typeof(Activities.SettingsActivity)).SetFlags(ActivityFlags.NewTask);
                    if (OperatingSystem.IsAndroidVersionAtLeast(34))
                    {
                        PendingIntent pendingIntent = PendingIntent.GetActivity(this, 0, settingsActivityIntent, PendingIntentFlags.Immutable);
                        StartActivityAndCollapse(pendingIntent);
                    }
                    else
                    {
                        StartActivityAndCollapse(settingsActivityIntent);
                    }
                }
                // Check if the app has the WRITE_SETTINGS permission
                else if (sharedPreferences.GetBoolean("settings_compatible_mode", false) && (!Settings.System.CanWrite(this)))
                {
                    // Compatible mode writes a system setting, so without that access the tap
                    // opens the write-settings page for this package and starts nothing.
                    var intent = new Intent(Settings.ActionManageWriteSettings);
                    intent.SetData(Android.Net.Uri.Parse("package:moe.ixlalix.caffeine")).SetFlags(ActivityFlags.NewTask);
                    if (OperatingSystem.IsAndroidVersionAtLeast(34))
                    {
                        PendingIntent pendingIntent = PendingIntent.GetActivity(this, 0, intent, PendingIntentFlags.Immutable);
                        StartActivityAndCollapse(pendingIntent);
                    }
                    else
                    {
                        StartActivityAndCollapse(intent);
                    }
                }
                else
                {
                    StartCaffeine();
                }
            }
        }

        private void StartCaffeine()
        {
            // Compatible mode swaps the wake lock for the screen-timeout service.
            Type cachedService = typeof(CaffeineWakelockService);
            if (sharedPreferences.GetBoolean("settings_compatible_mode", false))
            {
                cachedService = typeof(CaffeineTimeoutService);
            }

            if (OperatingSystem.IsAndroidVersionAtLeast(26))
            {
                // If the foreground start throws, isCaffeineOn stays false, the
                // battery-optimization settings open when the package is not exempt, and the first
                // tick then calls StopCaffeine.
                try
                {
                    StartForegroundService(new Intent(this, cachedService));
                    GlobalVariables.isCaffeineOn = true;
                }
                catch
                {
                    PowerManager powerManager = (PowerManager)Android.App.Application.Context.GetSystemService("power")!;
                    if (!powerManager.IsIgnoringBatteryOptimizations("moe.ixlalix.caffeine"))
                    {
                        Intent intent = new Intent("android.settings.IGNORE_BATTERY_OPTIMIZATION_SETTINGS");
                        intent.SetFlags(ActivityFlags.NewTask);

                        if (OperatingSystem.IsAndroidVersionAtLeast(34))
                        {
                            PendingIntent pendingIntent = PendingIntent.GetActivity(this, 0, intent, PendingIntentFlags.Immutable);
                            StartActivityAndCollapse(pendingIntent);
                        }
                        else
                        {
                            StartActivityAndCollapse(intent);
                        }
                    }
                }
            }
            else
            {
                StartService(new Intent(this, cachedService));
                GlobalVariables.isCaffeineOn = true;
            }

            Tile qsTile = QsTile;

            // While at least 1000 ms remain each tick subtracts 1000 and reposts, so a 300000 run
            // shows 04:59 on the first tick; below that a timed run stops, an unlimited run (0)
            // polls every 3000 ms, and a false isCaffeineOn ends either through StopCaffeine.
            currentCountdown = totalCountdown;
            tickAction = () =>
            {
                GlobalVariables.isTimerActivated = true;
                // isCaffeineOn is set once the service start is accepted, before this first
                // post runs, and again by the service's OnCreate.
                if ((currentCountdown >= 1000) && GlobalVariables.isCaffeineOn)
                {
                    currentCountdown -= 1000;
                    GlobalVariables.handler.PostDelayed(tickAction, 1000);
                    SetTileTitle(FormatTime(currentCountdown));
                }
                else
                {
                    if (totalCountdown.Equals(0) && GlobalVariables.isCaffeineOn)
                    {
                        GlobalVariables.handler.PostDelayed(tickAction, 3000);
                    }
                    else
                    {
                        StopCaffeine();
                    }
                }
            };
            GlobalVariables.handler.Post(tickAction);


            qsTile.State = TileState.Active;
            if ((int)Build.VERSION.SdkInt >= 29 && !sharedPreferences.GetBoolean("settings_title_only", false)) // Since title only is never displayed the timer is not displayed.
            {
                SetTileTitle(GetString(Resource.String.tile_subtitle_active));
            }
            qsTile.UpdateTile();
        }

        private void StopCaffeine()
        {
            StopService(new Intent(this, typeof(CaffeineWakelockService)));
            StopService(new Intent(this, typeof(CaffeineTimeoutService)));
            // Removes every pending callback on the shared handler, which ends the tick loop; both
            // services are stopped because either may be the running one.
            GlobalVariables.handler.RemoveCallbacksAndMessages(null);

            GlobalVariables.isCaffeineOn = false;
            GlobalVariables.isTimerActivated = false;
            SetTileTitle(null);
            Tile qsTile = QsTile;
            qsTile.State = TileState.Inactive;
            qsTile.UpdateTile();
        }

        private void UpdateTile()
        {
            Tile qsTile = QsTile;
            // Reflects GlobalVariables, which the services and receiver also change, rather than
            // any state kept in this instance.
            if (GlobalVariables.isCaffeineOn)
            {
                qsTile.State = TileState.Active;
            }
            else
            {
                SetTileTitle(null);
                qsTile.State = TileState.Inactive;
            }

            /**
             MIUI TileService are requested to be updated whenever a new state is being set.
             Targetting older Android users they'd also have the tile update.
            */
            if (!GlobalVariables.isTimerActivated)
            {
                SetTileTitle(null);
            }
            qsTile.UpdateTile();
        }

        private void SetTileTitle(string? title)
        {
            Tile qsTile = QsTile;
            // On API 29+ without title-only, text goes to the subtitle, the label returns to the
            // default and null shows tile_subtitle; otherwise text goes to the label and null
            // restores the default label, with the subtitle cleared in title-only mode.
            if (OperatingSystem.IsAndroidVersionAtLeast(29) && sharedPreferences.GetBoolean("settings_title_only", false))
            {
                qsTile.Subtitle = null;
            }
            else
            {
                SetTileTitleToDefault();
            }

            if (OperatingSystem.IsAndroidVersionAtLeast(29) && !sharedPreferences.GetBoolean("settings_title_only", false))
            {
                if (title == null)
                {
                    qsTile.Subtitle = GetString(Resource.String.tile_subtitle);
                }
                else
                {
                    qsTile.Subtitle = title;
                }
            }
            else if (title == null)
            {
                SetTileTitleToDefault();
            }
            else
            {
                qsTile.Label = title;
            }

            qsTile.UpdateTile();
        }

        private void SetTileTitleToDefault()
        {
            // A blank or missing custom title falls back to the app name.
            if (!string.IsNullOrWhiteSpace(sharedPreferences.GetString("settings_tile_title", null)))
            {
                QsTile.Label = sharedPreferences.GetString("settings_tile_title", null);
            }
            else
            {
                QsTile.Label = GetString(Resource.String.app_name);
            }
        }

        private string FormatTime(int time)
        {
            // Milliseconds to mm:ss with partial seconds truncated: 599999 gives 09:59 and 3600000
            // gives 60:00, since minutes are not wrapped into hours.
            int mins = time / 60000;
            int secs = (time % 60000) / 1000;
            return $"{mins:00}:{secs:00}";
        }
    }
}
