/*
 * Builds the settings screen from the pref_general XML and adjusts each switch to the Android
 * version, the device property checks and expert mode. OnCreatePreferences wires click handlers
 * for the hidden lab section, the notification-permission prompt and the seven-tap unlock on the
 * version entry, then locks or forces switches. OnResume and OnPause register and unregister the
 * fragment as a listener on the default shared preferences, so OnSharedPreferenceChanged reacts to
 * edits only while the screen is resumed. Hiding the launcher icon works by disabling the
 * MainActivity component, and the same default preferences are what the tile and services read.
 */
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using AndroidX.Core.App;
using AndroidX.Core.Content;
using AndroidX.Core.Content.PM;
using AndroidX.Fragment.App;
using AndroidX.Preference;
using Caffeine.Activities;
using Application = Android.App.Application;
using Resource = Caffeine.Resource;

namespace Caffeine.Fragments
{
    public class SettingsFragment : PreferenceFragmentCompat, ISharedPreferencesOnSharedPreferenceChangeListener
    {
        /// <summary>
        /// Application context, used for preference and package manager calls so they do not depend
        /// on the fragment being attached.
        /// </summary>
        private readonly Context? context = Application.Context;
        /// <summary>
        /// Each of these runs getprop in a separate process when the fragment is constructed; true
        /// means some property line contains the given name. OnCreatePreferences picks
        /// device-specific locks from them.
        /// </summary>
        private readonly bool isMIUI = Utils.CheckProp("ro.miui.ui.version.name");
        private readonly bool isOneUI = Utils.CheckProp("ro.build.version.oneui");
        private readonly bool isOPPO = Utils.CheckProp("ro.build.version.opporom");
        /// <summary>
        /// Kept so a new restart notice can cancel the one still showing instead of queuing behind
        /// it.
        /// </summary>
        private Toast? restartToast;

        /// <summary>
        /// Taps left on the version entry before the expert entry is revealed; it only counts down
        /// and starts at 7 again only in a new fragment instance.
        /// </summary>
        int expertHitCountdown = 7;

        /**
        Get Caffeine's version name and version code.
        */
        private string GetVersionName()
        {
            // Any failure yields the string Unknown instead of throwing into OnCreatePreferences.
            try
            {
                PackageManager? pm = context.PackageManager;
                PackageInfo pkgInfo;
                // API 33 added the PackageInfoFlags overload; older versions take the plain int
                // flags, here 0 for no extra data.
                if (OperatingSystem.IsAndroidVersionAtLeast(33))
                {
                    pkgInfo = pm!.GetPackageInfo(context.PackageName!, PackageManager.PackageInfoFlags.Of(0));
                }
                else
                {
                    pkgInfo = pm!.GetPackageInfo(context.PackageName!, (PackageInfoFlags)0);
                }

                string versionName = pkgInfo.VersionName;
                // PackageInfoCompat returns the long version code on every API level, so name 1.2
                // with code 12 gives "1.2 (12)".
                string versionCode = PackageInfoCompat.GetLongVersionCode(pkgInfo).ToString();

                return versionName + " (" + versionCode + ")";
            }
            catch
            {
                return "Unknown";
            }
        }

        public override void OnCreatePreferences(Bundle? savedInstanceState, string? rootKey)
        {
            SetPreferencesFromResource(Resource.Xml.pref_general, rootKey);

            var settings_allow_dimming = (SwitchPreferenceCompat?)FindPreference("settings_allow_dimming");
            var settings_compatible_mode = (SwitchPreferenceCompat?)FindPreference("settings_compatible_mode");
            var settings_title_only = (SwitchPreferenceCompat?)FindPreference("settings_title_only");
            var settings_hide_icon = (SwitchPreferenceCompat?)FindPreference("settings_hide_icon");
            var allowNotificationsPreference = FindPreference("settings_allow_notifications");
            var expertModePreference = FindPreference("settings_expert_mode");
            var developerPreference = FindPreference("settings_developer");
            var versionPreference = (Preference?)FindPreference("settings_version");

            // The lab category starts hidden when key_hide_lab is true; the developer entry
            // toggles it.
            Preference lab = FindPreference("lab");

            if (PreferenceManager.GetDefaultSharedPreferences(context).GetBoolean("key_hide_lab", false))
            {
                lab.Visible = false;
            }

            developerPreference.PreferenceClick += (sender, e) =>
            {
                // Reads the stored hide flag, stores its inverse and shows the lab only if it was
                // hidden: with key_hide_lab false, a tap writes true and sets Visible to false.
                bool labVisibility = PreferenceManager.GetDefaultSharedPreferences(context)
                    .GetBoolean("key_hide_lab", false);
                PreferenceManager.GetDefaultSharedPreferences(context)
                    .Edit().PutBoolean("key_hide_lab", !labVisibility).Apply();

                lab.Visible = labVisibility;
            };

            // From API 33 posting notifications is a runtime permission, and -1 is the denied
            // result. The prompt entry is offered only until it has been tapped once or retired by
            // OnResume.
            if (OperatingSystem.IsAndroidVersionAtLeast(33))
            {
                if ((int)ContextCompat.CheckSelfPermission(Context!, "android.permission.POST_NOTIFICATIONS") == -1)
                {
                    if (!PreferenceManager.GetDefaultSharedPreferences(context).GetBoolean("key_allow_notifications_dismissed", false))
                    {
                        allowNotificationsPreference.Visible = true;
                        allowNotificationsPreference.PreferenceClick += (sender, e) =>
                        {
                            if (OperatingSystem.IsAndroidVersionAtLeast(33))
                            {
                                // The dismissed flag is stored right after the request, so later
                                // screens skip the prompt whatever the user picks in the dialog.
                                ActivityCompat.RequestPermissions(Activity!, ["android.permission.POST_NOTIFICATIONS"], 0);

                                PreferenceManager.GetDefaultSharedPreferences(context).Edit().PutBoolean("key_allow_notifications_dismissed", true).Apply();
                                Toast.MakeText(Context, Resource.String.allow_notifications_denied_message, ToastLength.Short)!.Show();
                                allowNotificationsPreference.Visible = false;
                            }
                        };
                    }
                }
            }

            versionPreference!.Summary = GetVersionName();
            // Captured by the click lambda, so it survives between taps and lets each tap cancel
            // the previous countdown toast.
            Toast? countdownToast = null;
            versionPreference.PreferenceClick += (sender, e) =>
            {
                if (countdownToast != null)
                {
                    countdownToast.Cancel();
                }
                if (!expertModePreference.Visible)
                {
                    // Starting at 7, taps one and two are silent, taps three to six show 4 down to
                    // 1 remaining, and tap seven reaches 0 and reveals the expert entry; after
                    // that the else branch only reports that expert mode is on.
                    expertHitCountdown -= 1;
                    if (expertHitCountdown >= 0)
                    {
                        if (expertHitCountdown == 0)
                        {
                            expertModePreference.Visible = true;
                            Toast.MakeText(Context, Resource.String.expert_mode_turned_on, ToastLength.Long)!.Show();
                        }
                        else if (expertHitCountdown > 0 && expertHitCountdown <= 4)
                        {
                            countdownToast = Toast.MakeText(Context, Resources!.GetQuantityString(Resource.Plurals.expert_mode_countdown, expertHitCountdown, expertHitCountdown), ToastLength.Short);
                            countdownToast.Show();
                        }
                    }
                }
                else
                {
                    countdownToast = Toast.MakeText(Context, Resource.String.expert_mode_is_on, ToastLength.Short);
                    countdownToast.Show();
                }
            };

            ApplicationInfoFlags applicationInfoFlags;
            if (OperatingSystem.IsAndroidVersionAtLeast(33))
            {
                applicationInfoFlags = context.PackageManager!.GetApplicationInfo(context.PackageName!, PackageManager.ApplicationInfoFlags.Of(0)).Flags;
            }
            else
            {
                applicationInfoFlags = context.PackageManager!.GetApplicationInfo(context.PackageName!, (PackageInfoFlags)0).Flags;
            }
            // True when the text form of the application flags contains "system" in any case, as
            // it does when the System flag is among them; it decides whether hiding the icon is
            // allowed.
            var packageIsSystem = (applicationInfoFlags.ToString()!.ToLower()).Contains("system");

            // Below Android 10
            if ((int)Build.VERSION.SdkInt < 29)
            {
                // Below API 29 tiles have no subtitle, so title-only is forced on and locked
                // whether or not expert mode is set.
                settings_title_only!.Checked = true;
                settings_title_only.Enabled = false;
                settings_title_only.Summary = GetString(Resource.String.settings_title_only_no_effect);
            }

            // Expert mode skips every device-specific lock below and leaves those switches
            // editable; it also keeps the expert entry visible.
            bool isExpertMode = PreferenceManager.GetDefaultSharedPreferences(context).GetBoolean("settings_expert_mode", false);
            if (!isExpertMode)
            {
                // Above Android 10 & is not a system app & does not has MIUI
                if ((int)Build.VERSION.SdkInt >= 29 && !packageIsSystem)
                {
                    if (!isMIUI)
                    {
                        // If hide icon is already checked, uncheck it and show the app's icon again, because hiding it requires a system app.
                        settings_hide_icon!.Enabled = false;
                        settings_hide_icon.Summary = GetString(Resource.String.settings_hide_icon_requires_system);
                        if (settings_hide_icon.Checked)
                        {
                            settings_hide_icon.Checked = false;
                            // The preference listener is registered only in OnResume, which runs
                            // after this method, so unchecking here does not reach
                            // OnSharedPreferenceChanged; the launcher component is therefore
                            // re-enabled directly.
                            PackageManager pm = context.PackageManager;
                            ComponentName CN = new ComponentName(context, Java.Lang.Class.FromType(typeof(MainActivity)));
                            pm.SetComponentEnabledSetting(CN, ComponentEnabledState.Enabled, ComponentEnableOption.DontKillApp);
                        }
                    }
                }

                // MIUI
                // HyperOS's lower screen-off timeout is not affecting compatible mode's timeout on Xiaomi devices at the time of development of HyperOS 1.
                // and Title only is now the default option since it appears twice in both subtitle and title.
                if (isMIUI)
                {
                    // When more than one of isMIUI, isOneUI and isOPPO is true these blocks run in
                    // order and the last wins, so isOPPO turns compatible mode off even after an
                    // earlier block forced it on.
                    settings_compatible_mode!.Checked = true;
                    settings_compatible_mode.Enabled = false;
                    settings_compatible_mode.Summary = GetString(Resource.String.settings_compatible_mode_auto_selected);

                    settings_title_only!.Checked = true;
                    settings_title_only.Enabled = false;
                }

                // OneUI 4 (Android 12) & OneUI 5 (Android 13)
                if (isOneUI && (int)Build.VERSION.SdkInt >= 31)
                {
                    settings_compatible_mode!.Checked = true;
                    settings_compatible_mode.Enabled = false;
                    settings_compatible_mode.Summary = GetString(Resource.String.settings_compatible_mode_auto_selected);
                }

                // OPPO ColorOS
                if (isOPPO)
                {
                    // With compatible mode off the tile starts CaffeineWakelockService, and the
                    // forced dimming value makes it take the dim wake lock.
                    settings_compatible_mode!.Checked = false;
                    settings_compatible_mode.Enabled = false;
                    settings_compatible_mode.Summary = GetString(Resource.String.settings_compatible_mode_not_implemented);
                    settings_allow_dimming!.Checked = true;
                    settings_allow_dimming!.Enabled = false;
                    settings_allow_dimming.Summary = GetString(Resource.String.settings_compatible_mode_auto_selected);
                }
            }
            else
            {
                // In expert mode the entry stays visible, so version taps only show the expert-on
                // toast.
                expertModePreference.Visible = true;
            }
        }

        public override void OnResume()
        {
            base.OnResume();
            // Paired with the unregister in OnPause, so preference writes made while the screen is
            // hidden do not run the handlers below.
            PreferenceManager.GetDefaultSharedPreferences(Application.Context).RegisterOnSharedPreferenceChangeListener(this);

            var allowNotificationsPreference = FindPreference("settings_allow_notifications");
            if (OperatingSystem.IsAndroidVersionAtLeast(33))
            {
                // Catches permission granted while the fragment was paused, for example from
                // system settings, and retires the prompt for good.
                if (allowNotificationsPreference.Visible == true && ContextCompat.CheckSelfPermission(Context!, "android.permission.POST_NOTIFICATIONS") == Permission.Granted)
                {
                    allowNotificationsPreference.Visible = false;
                    PreferenceManager.GetDefaultSharedPreferences(context).Edit().PutBoolean("key_allow_notifications_dismissed", true).Apply();
                }
            }

            var ignoreBatteryOptimizationPreference = FindPreference("settings_ignore_battery_optimization");
            PowerManager pm = (PowerManager)context.GetSystemService(Context.PowerService)!;
            // Re-evaluated on every resume, so returning from the system battery screen with the
            // exemption granted hides the entry.
            if (!pm.IsIgnoringBatteryOptimizations("moe.ixlalix.caffeine"))
            {
                ignoreBatteryOptimizationPreference.Visible = true;
            }
            else
            {
                ignoreBatteryOptimizationPreference.Visible = false;
            }

            var currentCompatibleMode = PreferenceManager.GetDefaultSharedPreferences(context).GetBoolean("settings_compatible_mode", false);
            // Dimming is read only by CaffeineWakelockService, which the tile does not start in
            // compatible mode, so the switch is locked whenever the stored value is true.
            if (currentCompatibleMode)
            {
                FindPreference("settings_allow_dimming").Enabled = false;
                FindPreference("settings_allow_dimming").Summary = GetString(Resource.String.settings_allow_dimming_compatible_mode_is_on);
            }
        }

        public override void OnPause()
        {
            base.OnPause();
            PreferenceManager.GetDefaultSharedPreferences(Application.Context).UnregisterOnSharedPreferenceChangeListener(this);
        }

        /// <summary>
        /// Runs on every preference write while resumed, including writes made by this method
        /// itself, so each key's branch must settle after one rewrite.
        /// </summary>
        public void OnSharedPreferenceChanged(ISharedPreferences? sharedPreferences, string key)
        {
            if (key == "settings_hide_icon")
            {
                var packageManager = context.PackageManager;
                var componentName = new ComponentName(context, Java.Lang.Class.FromType(typeof(MainActivity)));

                // Disabling MainActivity removes the launcher entry; DontKillApp keeps the running
                // process alive while the component state changes.
                if (sharedPreferences.GetBoolean("settings_hide_icon", false))
                {
                    packageManager.SetComponentEnabledSetting(componentName, ComponentEnabledState.Disabled, ComponentEnableOption.DontKillApp);
                }
                else
                {
                    packageManager.SetComponentEnabledSetting(componentName, ComponentEnabledState.Enabled, ComponentEnableOption.DontKillApp);
                }
            }

            if (key == "settings_compatible_mode")
            {
                // Turning compatible mode on without WRITE_SETTINGS access opens the system page
                // for this package; the switch stays on either way, and the tile checks CanWrite
                // again before starting.
                if (!Android.Provider.Settings.System.CanWrite(context))
                {
                    if (sharedPreferences.GetBoolean("settings_compatible_mode", false))
                    {
                        var intent = new Intent(Android.Provider.Settings.ActionManageWriteSettings);
                        intent.SetData(Android.Net.Uri.Parse("package:moe.ixlalix.caffeine"));
                        StartActivity(intent);
                    }
                }

                var currentCompatibleMode = sharedPreferences.GetBoolean("settings_compatible_mode", false);
                if (currentCompatibleMode)
                {
                    FindPreference("settings_allow_dimming").Enabled = false;
                    FindPreference("settings_allow_dimming").Summary = GetString(Resource.String.settings_allow_dimming_compatible_mode_is_on);
                }
                else
                {
                    FindPreference("settings_allow_dimming").Enabled = true;
                    FindPreference("settings_allow_dimming").Summary = GetString(Resource.String.settings_allow_dimming);
                }
            }

            if (key == "settings_tile_title")
            {
                string? title = sharedPreferences.GetString("settings_tile_title", null);
                // Writing the cleaned title triggers this listener again with the same key; the
                // second pass finds no newline and stops. A title of "Stay\nawake" is stored as
                // "Stay awake".
                var titleWithoutNewLine = title!.Replace("\n", " ");
                if (title.Contains("\n"))
                {
                    sharedPreferences.Edit().PutString("settings_tile_title", titleWithoutNewLine).Apply();
                }
            }

            // Both settings take effect only after a restart; the previous notice is cancelled
            // first so rapid toggles show a single toast.
            if (key == "settings_exclude_from_recents" || key == "settings_expert_mode")
            {
                if (restartToast != null)
                {
                    restartToast.Cancel();
                }
                restartToast = Toast.MakeText(Context, Resource.String.settings_requires_restart, ToastLength.Short);
                restartToast.Show();
            }
        }
    }
}
