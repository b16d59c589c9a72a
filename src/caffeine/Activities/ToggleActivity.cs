/*
 * Invisible activity that switches the keep-awake feature on or off and then finishes. The
 * "Status" extra picks the action: 1 turns it on, 0 turns it off, and -1, a missing extra or any
 * other value toggles it. Turning it off stops both services, clears the shared handler and resets
 * the global flags. Turning it on first requires the instructions to have been dismissed; in
 * compatible mode it also needs permission to write system settings and records the current
 * screen-off timeout before starting the timeout service, otherwise it starts the wakelock
 * service.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Provider;
using Caffeine.Services;
using AndroidX.Preference;

namespace Caffeine.Activities;

[Activity(Name = "moe.ixlalix.caffeine.ToggleActivity",
    Theme = "@android:style/Theme.Translucent.NoTitleBar",
    Exported = true,
    NoHistory = true,
    ExcludeFromRecents = true)]
public class ToggleActivity : Activity
{
    private readonly ISharedPreferences sharedPreferences =
        PreferenceManager.GetDefaultSharedPreferences(Application.Context)!;

    protected override void OnCreate(Bundle? savedInstanceState)
    {
        base.OnCreate(savedInstanceState);
        var status = Intent?.GetIntExtra("Status", -1) ?? -1;

        // For example, a status of 5 becomes -1 and is treated as a toggle.
        if (!new[] { -1, 0, 1 }.Contains(status)) status = -1;

        // A request that matches the current state (1 while on, 0 while off) falls through both
        // branches and only finishes.
        if ((status == -1 || status == 0) && GlobalVariables.isCaffeineOn)
        {
            StopService(new Intent(this, typeof(CaffeineWakelockService)));
            StopService(new Intent(this, typeof(CaffeineTimeoutService)));
            // Removes every pending callback and message on the shared handler, not only ones
            // posted by the services.
            GlobalVariables.handler.RemoveCallbacksAndMessages(null);

            GlobalVariables.isCaffeineOn = false;
            GlobalVariables.isTimerActivated = false;
        }
        else if ((status == -1 || status == 1) && !GlobalVariables.isCaffeineOn)
        {
            var dismissed = sharedPreferences.GetBoolean("key_instructions_dismissed", false);
            if (!dismissed)
            {
                StartActivity(new Intent(Application.Context, typeof(SettingsActivity))
                    .SetFlags(ActivityFlags.NewTask));
            }
            else
            {
                var compatMode = sharedPreferences.GetBoolean("settings_compatible_mode", false);
                // Without the permission, the system write-settings screen for this package is
                // opened and no service starts, so the user must toggle again after granting it.
                if (compatMode && !Settings.System.CanWrite(this))
                {
                    var intent = new Intent(Settings.ActionManageWriteSettings!);
                    intent.SetData(Android.Net.Uri.Parse("package:moe.ixlalix.caffeine"))!.SetFlags(ActivityFlags.NewTask);
                    StartActivity(intent);
                }
                else
                {
                    var serviceClass = typeof(CaffeineWakelockService);
                    if (compatMode)
                    {
                        // The current timeout is stored under system_screen_off_timeout before the
                        // timeout service starts.
                        var orig = Settings.System.GetInt(ContentResolver, Settings.System.ScreenOffTimeout);
                        sharedPreferences.Edit().PutInt("system_screen_off_timeout", orig)!.Apply();
                        serviceClass = typeof(CaffeineTimeoutService);
                    }

                    // From API 26 on, services started while the app may be in the background must
                    // be started as foreground services.
                    if (OperatingSystem.IsAndroidVersionAtLeast(26))
                        StartForegroundService(new Intent(this, serviceClass));
                    else
                        StartService(new Intent(this, serviceClass));
                }
            }
        }

        Finish();
    }
}
