/*
 * Settings screen, reachable from the launcher and from the quick settings tile's preferences
 * action. OnCreate first applies the hide-from-recents preference, then inflates the layout,
 * switches to edge-to-edge with the toolbar and dynamic colors on Android 12 and later, and shows
 * the first-run instructions dialog. On Android 14 and later, OnResume shows a
 * battery-optimization hint card and its help button whenever the package is not exempt.
 * Dismissing the dialog sets the preference flag that ToggleActivity checks before it will start
 * any service.
 */
using Android.Widget;
using Android.Content;
using Android.OS;
using Android.App;
using Android.Net;
using Google.Android.Material.Card;
using AndroidX.AppCompat.App;
using AndroidX.AppCompat.View;
using AndroidX.Preference;
using AndroidX.Core.View;
using AndroidX.Core.Widget;
using Google.Android.Material.Color;

namespace Caffeine.Activities;

[Activity(Name = "moe.ixlalix.caffeine.SettingsActivity",
    Label = "@string/app_name",
    Theme = "@style/AppTheme",
    Exported = true,
    ExcludeFromRecents = false)]
[IntentFilter(new[] { "android.service.quicksettings.action.QS_TILE_PREFERENCES" })]
public class SettingsActivity : AppCompatActivity
{
    // Default shared preferences file, also read by ToggleActivity, so keys written here change
    // how toggling behaves.
    private readonly ISharedPreferences sharedPreferences =
        PreferenceManager.GetDefaultSharedPreferences(Application.Context)!;

    // Holds the last subscribed lambda so OnResume can unsubscribe it; without it, every resume
    // would add another handler and one tap would open the guide page several times.
    private EventHandler? batteryHelpClick;

    protected override void OnCreate(Bundle? savedInstanceState)
    {
        SetRecentVisibility();
        base.OnCreate(savedInstanceState);
        SetContentView(Resource.Layout.activity_settings);

        // Edge-to-edge layout, the framework action bar toolbar and dynamic colors are only
        // applied on API 31 and later; older versions keep the theme's defaults.
        if (OperatingSystem.IsAndroidVersionAtLeast(31))
        {
            WindowCompat.SetDecorFitsSystemWindows(Window!, false);
            var toolbar = FindViewById<Toolbar>(Resource.Id.toolbar);
            SetActionBar(toolbar);
            DynamicColors.ApplyToActivityIfAvailable(this);
        }

        ShowInstructionsDialog();
    }

    protected override void OnResume()
    {
        base.OnResume();

        if (OperatingSystem.IsAndroidVersionAtLeast(34))
        {
            var pm = (PowerManager)GetSystemService(PowerService)!;
            var batteryHintCardView = FindViewById<MaterialCardView>(Resource.Id.battery_hint_card)!;
            // An exempt package hides the card and returns early, so no click handler is wired and
            // no scroll is posted.
            if (pm.IsIgnoringBatteryOptimizations("moe.ixlalix.caffeine"))
            {
                batteryHintCardView.Visibility = Android.Views.ViewStates.Gone;
                return;
            }

            var batteryOptimizationHelp = FindViewById<Button>(Resource.Id.battery_optimization_help)!;
            // OnResume can run many times, so the previous Click handler is removed before a new
            // one is added.
            batteryOptimizationHelp.Click -= batteryHelpClick;
            batteryHelpClick = (sender, e) =>
            {
                batteryOptimizationHelp.PerformHapticFeedback(Android.Views.FeedbackConstants.KeyboardTap);
                var builder = Android.Net.Uri.Parse("https://lab.ixlalix.moe/caffeine/guide/config/#ignore-battery-optimization");
                var intent = new Intent(Intent.ActionView, builder);
                // NewTask is required because the activity is started from the application context
                // rather than from this activity.
                intent.AddFlags(ActivityFlags.NewTask);
                Application.Context.StartActivity(intent);
            };
            batteryOptimizationHelp.Click += batteryHelpClick;
            batteryHintCardView.Visibility = Android.Views.ViewStates.Visible;
            var scrollView = FindViewById<NestedScrollView>(Resource.Id.scroll_view)!;
            // Posted on the shared handler with a 500 ms delay; ToggleActivity clears that
            // handler's queue, which would drop this scroll if a toggle happens first.
            GlobalVariables.handler.PostDelayed(() => { scrollView.SmoothScrollTo(0, 0); }, 500);
        }
    }

    // Only ever sets exclusion to true; when the preference is false nothing is changed, so an
    // exclusion applied earlier is not undone here.
    private void SetRecentVisibility()
    {
        if (sharedPreferences.GetBoolean("settings_exclude_from_recents", false))
        {
            var activityManager = (ActivityManager?)GetSystemService(ActivityService);
            if (activityManager != null)
            {
                var appTasks = activityManager.AppTasks;
                if (appTasks?.Count > 0)
                {
                    foreach (var appTask in appTasks)
                    {
                        appTask.SetExcludeFromRecents(true);
                    }
                }
            }
        }
    }

    // Shown on each creation until the positive button is tapped once.
    private void ShowInstructionsDialog()
    {
        var dismissed = sharedPreferences.GetBoolean("key_instructions_dismissed", false);
        if (dismissed) return;

        var msg = GetString(Resource.String.key_instructions_dialog_message)!;

        // Wraps this activity in a Material day/night dialog theme so the AppCompat builder styles
        // the dialog with it instead of the activity theme.
        var context = new ContextThemeWrapper(this, Resource.Style.Theme_MaterialComponents_DayNight_Dialog);
        // Not cancelable, so back or an outside tap cannot close it; the only way out is the
        // button that records the dismissal.
        _ = new AndroidX.AppCompat.App.AlertDialog.Builder(context).SetTitle(GetString(Resource.String.key_instructions_dialog_title))
            .SetMessage(msg)
            .SetPositiveButton(GetString(Resource.String.key_instructions_dialog_ok), (s, e) =>
            {
                sharedPreferences.Edit().PutBoolean("key_instructions_dismissed", true)!.Apply();
            })
            .SetCancelable(false)
            .Show();
    }
}
