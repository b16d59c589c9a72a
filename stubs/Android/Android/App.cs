// Stand-in for android.app: the manifest attributes, Activity, Application, Service, ActivityManager,
// notifications and PendingIntent.
using Android.Content;
using Android.Content.PM;
using Android.Host;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Widget;
using AndroidX.Fragment.App;
using Google.Android.Material.Card;

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Name { get; set; }
        public string Label { get; set; }
        public string Theme { get; set; }
        public bool Exported { get; set; }
        public bool MainLauncher { get; set; }
        public bool NoHistory { get; set; }
        public bool ExcludeFromRecents { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ServiceAttribute : Attribute
    {
        public string Name { get; set; }
        public string Label { get; set; }
        public string Icon { get; set; }
        public string Permission { get; set; }
        public bool Exported { get; set; }
        public ForegroundService ForegroundServiceType { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class MetaDataAttribute : Attribute
    {
        public MetaDataAttribute(string name) { Name = name; }

        public string Name { get; }
        public string Resource { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions) { Actions = actions; }

        public string[] Actions { get; }
    }

    /// <summary>Created and taken through its lifecycle by the device (Device.StartActivity).</summary>
    public class Activity : ContextWrapper
    {
        private readonly Dictionary<int, View> views = new();

        internal List<Fragment> Fragments { get; } = new();

        internal bool Finishing { get; private set; }

        public Intent Intent { get; internal set; }

        public Window Window { get; } = new Window();

        protected virtual void OnCreate(Bundle savedInstanceState) { }

        protected virtual void OnResume() { }

        public void Finish() => Finishing = true;

        /// <summary>Inflates the layout: each view with an id, by its class, and each fragment, created and
        /// given its OnCreate as it is inflated.</summary>
        public void SetContentView(int layoutResID)
        {
            foreach (var e in Device.Resources.Xml(layoutResID).DescendantsAndSelf())
            {
                var fragmentClass = Content.Res.Resources.Attr(e, "name");
                var id = Content.Res.Resources.Attr(e, "id");
                if (fragmentClass != null)
                {
                    var fragment = (Fragment)Activator.CreateInstance(Device.App.GetType(fragmentClass, true));
                    Fragments.Add(fragment);
                    fragment.Attach((FragmentActivity)this);
                }
                else if (id != null)
                {
                    View view = e.Name.LocalName switch
                    {
                        "Toolbar" => new Toolbar(),
                        "Button" => new Button(),
                        "androidx.core.widget.NestedScrollView" => new NestedScrollView(),
                        "com.google.android.material.card.MaterialCardView" => new MaterialCardView(),
                        _ => new View(),
                    };
                    view.Visibility = Content.Res.Resources.Attr(e, "visibility") == "gone" ? ViewStates.Gone : ViewStates.Visible;
                    views[Device.Resources.Id("id", id[(id.IndexOf('/') + 1)..])] = view;
                }
            }
        }

        public T FindViewById<T>(int id) where T : View => views.TryGetValue(id, out var view) ? (T)view : null;

        /// <summary>Plain: no action bar is drawn here.</summary>
        public void SetActionBar(Toolbar toolbar) { }

        internal void Create() => OnCreate(null);

        internal void Resume()
        {
            OnResume();
            foreach (var fragment in Fragments) fragment.OnResume();
        }

        internal void Pause()
        {
            foreach (var fragment in Fragments) fragment.OnPause();
        }
    }

    public class Application : ContextWrapper
    {
        public static Context Context { get; internal set; }
    }

    /// <summary>Created, run and destroyed by the device (Device.StartService, Device.StopService).</summary>
    public abstract class Service : ContextWrapper
    {
        internal int ForegroundId { get; private set; }

        public virtual void OnCreate() { }

        public virtual void OnDestroy() { }

        public abstract IBinder OnBind(Intent intent);

        public void StartForeground(int id, Notification notification)
        {
            ForegroundId = id;
            Device.Notifications[id] = notification;
            Device.Log($"notification {id}: {notification.Title}: {notification.Text}");
        }

        /// <summary>
        /// The type is ignored here. Android checks it against the types the service declares.
        /// </summary>
        public void StartForeground(int id, Notification notification, ForegroundService foregroundServiceType) => StartForeground(id, notification);
    }

    public class ActivityManager : Java.Lang.Object
    {
        private static readonly AppTask task = new AppTask();

        /// <summary>The app's one task, while it has activities.</summary>
        public IList<AppTask> AppTasks => Device.Activities.Count > 0 ? new List<AppTask> { task } : new List<AppTask>();

        public class AppTask : Java.Lang.Object
        {
            public void SetExcludeFromRecents(bool exclude) => Device.Log($"task excluded from recents: {exclude}");
        }
    }

    public class Notification : Java.Lang.Object
    {
        internal string Title { get; set; }
        internal string Text { get; set; }
    }

    public enum NotificationImportance { Low = 2 }

    public class NotificationChannel : Java.Lang.Object
    {
        /// <summary>
        /// The importance is ignored here, while Android keeps it on the channel.
        /// </summary>
        public NotificationChannel(string id, string name, NotificationImportance importance)
        {
            Id = id;
            Name = name;
        }

        internal string Id { get; }
        internal string Name { get; }
    }

    public class NotificationManager : Java.Lang.Object
    {
        public void CreateNotificationChannel(NotificationChannel channel) => Device.Log($"notification channel {channel.Id}: {channel.Name}");
    }

    [Flags]
    public enum PendingIntentFlags { Immutable = 0x4000000, UpdateCurrent = 0x8000000 }

    public sealed class PendingIntent : Java.Lang.Object
    {
        private PendingIntent(Intent intent) { Intent = intent; }

        internal Intent Intent { get; }

        /// <summary>
        /// The request code and flags are ignored here. Android reuses a matching PendingIntent,
        /// and for newer targets it throws unless Immutable or Mutable is set.
        /// </summary>
        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags) => new PendingIntent(intent);
    }
}
