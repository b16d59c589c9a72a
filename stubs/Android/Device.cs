// Stand-in for the Android device the app runs on: it installs the app from its assembly (manifest and
// resources embedded in it), keeps the system's state (running services, activities, receivers, system
// settings, wake locks, notifications, dialogs, toasts) and lets the host act as the user and the system:
// launch the app, add the tile, use a shortcut, send a broadcast, advance the clock.
using System.Reflection;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.Service.QuickSettings;
using AndroidX.AppCompat.App;

namespace Android.Host
{
    public static class Device
    {
        /// <summary>Where the device reports what the app did; the host example prints it.</summary>
        public static Action<string> Log { get; set; } = _ => { };

        /// <summary>The write-settings permission, granted by the user in the system settings.</summary>
        public static bool CanWriteSettings { get; set; }

        /// <summary>Whether the user exempted the app from battery optimisations.</summary>
        public static bool IgnoringBatteryOptimizations { get; set; }

        /// <summary>The system settings (Settings.System), which the user also changes in the system's own screens.</summary>
        public static Dictionary<string, int> SystemSettings { get; } = new();

        public static List<App.Service> RunningServices { get; } = new();

        /// <summary>The app's activity stack, top last.</summary>
        public static List<Activity> Activities { get; } = new();

        /// <summary>Every intent the app asked to start an activity with, its own or the system's.</summary>
        public static List<Intent> StartedActivities { get; } = new();

        public static List<PowerManager.WakeLock> WakeLocks { get; } = new();

        public static Dictionary<int, Notification> Notifications { get; } = new();

        public static List<AlertDialog> Dialogs { get; } = new();

        public static List<string> Toasts { get; } = new();

        internal static Dictionary<Type, ComponentEnabledState> ComponentStates { get; } = new();

        public static Activity TopActivity => Activities.LastOrDefault();

        internal static Assembly App { get; private set; }
        internal static Resources Resources { get; private set; }
        internal static string PackageName { get; private set; }
        internal static string VersionName { get; private set; }
        internal static long VersionCode { get; private set; }
        internal static HashSet<string> Permissions { get; private set; }
        internal static SharedPreferences Preferences { get; private set; }
        internal static PackageManager PackageManager { get; } = new PackageManager();
        internal static List<(BroadcastReceiver Receiver, IntentFilter Filter)> Receivers { get; } = new();

        private static readonly Queue<Activity> pendingActivities = new();
        private static bool launching;

        /// <summary>Installs the app on a fresh device: its data (the preferences file) lives under dataDir, the
        /// clock starts at 0 and the screen times out after Android's default minute.</summary>
        public static void Install(Assembly app, string dataDir)
        {
            App = app;
            Resources = new Resources(app);
            var manifest = Resources.Load("AndroidManifest.xml").Root;
            PackageName = (string)manifest.Attribute("package");
            VersionName = Content.Res.Resources.Attr(manifest, "versionName");
            VersionCode = long.Parse(Content.Res.Resources.Attr(manifest, "versionCode"));
            Permissions = manifest.Elements("uses-permission").Select(p => Content.Res.Resources.Attr(p, "name")).ToHashSet();
            Preferences = new SharedPreferences(Path.Combine(dataDir, "shared_prefs", PackageName + "_preferences.xml"));
            Looper.MainLooper.Reset();
            foreach (var list in new System.Collections.IList[] { RunningServices, Activities, StartedActivities, WakeLocks, Dialogs, Toasts, Receivers })
                list.Clear();
            Notifications.Clear();
            ComponentStates.Clear();
            SystemSettings.Clear();
            SystemSettings[Provider.Settings.System.ScreenOffTimeout] = 60000;
            CanWriteSettings = IgnoringBatteryOptimizations = false;
            Application.Context = new Application();
        }

        /// <summary>Runs every callback posted to the main looper that falls due within the next milliseconds.</summary>
        public static void AdvanceTime(long milliseconds) => Looper.MainLooper.RunUntil(Looper.MainLooper.Now + milliseconds);

        /// <summary>The launcher icon: starts the activity marked MainLauncher.</summary>
        public static void LaunchApp() => StartActivity(new Intent(Application.Context, LauncherActivity()));

        /// <summary>A launcher shortcut, by its id in the XML the launcher activity names in its meta-data.</summary>
        public static void LaunchShortcut(string id)
        {
            var shortcuts = LauncherActivity().GetCustomAttributes<MetaDataAttribute>().Single(m => m.Name == "android.app.shortcuts");
            var shortcut = Resources.Load($"Resources/xml/{shortcuts.Resource["@xml/".Length..]}.xml").Root.Elements("shortcut")
                .Single(s => Content.Res.Resources.Attr(s, "shortcutId") == id).Element("intent");
            var target = App.GetTypes().Single(t => t.GetCustomAttribute<ActivityAttribute>()?.Name == Content.Res.Resources.Attr(shortcut, "targetClass"));
            var intent = new Intent(Application.Context, target);
            foreach (var extra in shortcut.Elements("extra"))
                intent.PutExtra(Content.Res.Resources.Attr(extra, "name"), int.Parse(Content.Res.Resources.Attr(extra, "value")));
            StartActivity(intent);
        }

        /// <summary>The user adds the app's tile (the service filtering QS_TILE) and the panel is open.</summary>
        public static TileService AddTile()
        {
            var type = App.GetTypes().Single(t => t.GetCustomAttributes<IntentFilterAttribute>()
                .Any(f => f.Actions.Contains("android.service.quicksettings.action.QS_TILE")));
            var tileService = (TileService)Activator.CreateInstance(type);
            tileService.QsTile = new Tile
            {
                State = TileState.Inactive,
                Label = Resources.Resolve(type.GetCustomAttribute<ServiceAttribute>().Label),
            };
            tileService.OnCreate();
            tileService.OnTileAdded();
            tileService.OnStartListening();
            return tileService;
        }

        /// <summary>A system broadcast, delivered to every receiver registered for its action.</summary>
        public static void SendBroadcast(Intent intent)
        {
            Log($"broadcast {intent.Action}");
            foreach (var (receiver, filter) in Receivers.ToList())
                if (filter.Actions.Contains(intent.Action)) receiver.OnReceive(Application.Context, intent);
        }

        /// <summary>An intent naming an app activity, or whose action an app activity filters, starts it; any
        /// other opens a system screen. Starts made while an activity is being created wait for it.</summary>
        internal static void StartActivity(Intent intent)
        {
            StartedActivities.Add(intent);
            var type = intent.Component ?? App.GetTypes().FirstOrDefault(t =>
                typeof(Activity).IsAssignableFrom(t) && t.GetCustomAttributes<IntentFilterAttribute>().Any(f => f.Actions.Contains(intent.Action)));
            if (type == null)
            {
                Log($"system screen opened: {intent}");
                return;
            }
            var activity = (Activity)Activator.CreateInstance(type);
            activity.Intent = intent;
            pendingActivities.Enqueue(activity);
            if (launching) return;
            launching = true;
            try
            {
                while (pendingActivities.TryDequeue(out var next)) Launch(next);
            }
            finally
            {
                launching = false;
            }
        }

        /// <summary>The top activity pauses, the new one is created and, unless it finished, resumed; a
        /// NoHistory activity left behind is finished.</summary>
        private static void Launch(Activity activity)
        {
            var top = TopActivity;
            top?.Pause();
            Activities.Add(activity);
            Log($"activity {activity.GetType().Name} created");
            activity.Create();
            if (activity.Finishing)
            {
                Activities.Remove(activity);
                Log($"activity {activity.GetType().Name} finished");
                top?.Resume();
                return;
            }
            if (top != null && top.GetType().GetCustomAttribute<ActivityAttribute>()?.NoHistory == true)
            {
                Activities.Remove(top);
                Log($"activity {top.GetType().Name} finished (no history)");
            }
            activity.Resume();
        }

        internal static ComponentName StartService(Intent intent)
        {
            if (RunningServices.All(s => s.GetType() != intent.Component))
            {
                var service = (App.Service)Activator.CreateInstance(intent.Component);
                RunningServices.Add(service);
                Log($"service {intent.Component.Name} created");
                service.OnCreate();
            }
            return new ComponentName(intent.Component);
        }

        internal static bool StopService(Intent intent)
        {
            var service = RunningServices.FirstOrDefault(s => s.GetType() == intent.Component);
            if (service == null) return false;
            RunningServices.Remove(service);
            Notifications.Remove(service.ForegroundId);
            Log($"service {intent.Component.Name} destroyed");
            service.OnDestroy();
            return true;
        }

        internal static Java.Lang.Object GetSystemService(string name) => name switch
        {
            Context.PowerService => new PowerManager(),
            Context.ActivityService => new ActivityManager(),
            Context.NotificationService => new NotificationManager(),
            _ => null,
        };

        private static Type LauncherActivity() => App.GetTypes().Single(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
    }
}
