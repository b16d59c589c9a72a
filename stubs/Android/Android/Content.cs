// Stand-in for android.content: Context and its wrapper, Intent, IntentFilter, BroadcastReceiver,
// ComponentName and the default SharedPreferences, kept in Android's XML file form.
using System.Xml.Linq;
using Android.Content.PM;
using Android.Host;

namespace Android.Content
{
    /// <summary>Every call goes to the one device the app runs on.</summary>
    public abstract class Context : Java.Lang.Object
    {
        public const string PowerService = "power";
        public const string ActivityService = "activity";
        public const string NotificationService = "notification";

        public ContentResolver ContentResolver { get; } = new ContentResolver();

        public PackageManager PackageManager => Device.PackageManager;

        public string PackageName => Device.PackageName;

        public void StartActivity(Intent intent) => Device.StartActivity(intent);

        public ComponentName StartService(Intent service) => Device.StartService(service);

        /// <summary>
        /// Same as StartService here. Android stops the app if the service does not call
        /// StartForeground within a few seconds.
        /// </summary>
        public ComponentName StartForegroundService(Intent service) => Device.StartService(service);

        public bool StopService(Intent name) => Device.StopService(name);

        public Java.Lang.Object GetSystemService(string name) => Device.GetSystemService(name);

        public string GetString(int resId) => Device.Resources.GetString(resId);

        public int GetColor(int id) => Device.Resources.GetColor(id);

        public Intent RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter)
        {
            Device.Receivers.Add((receiver, filter));
            // Always null here. Android returns the current sticky broadcast that matches the
            // filter, if there is one.
            return null;
        }

        /// <summary>
        /// A receiver that is not registered is silently ignored here, whereas Android throws.
        /// </summary>
        public void UnregisterReceiver(BroadcastReceiver receiver) => Device.Receivers.RemoveAll(r => r.Receiver == receiver);
    }

    public class ContextWrapper : Context { }

    /// <summary>Settings.System reads and writes the device's settings through it.</summary>
    public sealed class ContentResolver : Java.Lang.Object { }

    [Flags]
    public enum ActivityFlags { NewTask = 0x10000000 }

    public class Intent : Java.Lang.Object
    {
        public const string ActionView = "android.intent.action.VIEW";

        private readonly Dictionary<string, int> extras = new();

        public Intent(Context packageContext, Type type) { Component = type; }

        public Intent(string action) { Action = action; }

        public Intent(string action, Android.Net.Uri uri) : this(action) { Data = uri; }

        public string Action { get; }

        public Android.Net.Uri Data { get; private set; }

        internal Type Component { get; }

        /// <summary>
        /// The flags are dropped here, while Android stores them on the intent.
        /// </summary>
        public Intent SetFlags(ActivityFlags flags) => this;

        public Intent AddFlags(ActivityFlags flags) => this;

        public Intent SetData(Android.Net.Uri data)
        {
            Data = data;
            return this;
        }

        public int GetIntExtra(string name, int defaultValue) => extras.TryGetValue(name, out var value) ? value : defaultValue;

        public Intent PutExtra(string name, int value)
        {
            extras[name] = value;
            return this;
        }

        public override string ToString() => Component?.Name ?? $"{Action} {Data}".TrimEnd();
    }

    public class IntentFilter : Java.Lang.Object
    {
        internal List<string> Actions { get; } = new();

        public void AddAction(string action) => Actions.Add(action);
    }

    public abstract class BroadcastReceiver : Java.Lang.Object
    {
        public abstract void OnReceive(Context context, Intent intent);
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class BroadcastReceiverAttribute : Attribute
    {
        public string Name { get; set; }
        public bool Enabled { get; set; }
        public bool Exported { get; set; }
    }

    public class ComponentName : Java.Lang.Object
    {
        public ComponentName(Context pkg, Java.Lang.Class cls) { Type = cls.Type; }

        internal ComponentName(Type type) { Type = type; }

        internal Type Type { get; }

        public override string ToString() => Type.Name;
    }

    public class DialogClickEventArgs : EventArgs { }

    public interface ISharedPreferences
    {
        bool GetBoolean(string key, bool defValue);
        int GetInt(string key, int defValue);
        string GetString(string key, string defValue);
        ISharedPreferencesEditor Edit();
        void RegisterOnSharedPreferenceChangeListener(ISharedPreferencesOnSharedPreferenceChangeListener listener);
        void UnregisterOnSharedPreferenceChangeListener(ISharedPreferencesOnSharedPreferenceChangeListener listener);
    }

    public interface ISharedPreferencesEditor
    {
        ISharedPreferencesEditor PutBoolean(string key, bool value);
        ISharedPreferencesEditor PutInt(string key, int value);
        ISharedPreferencesEditor PutString(string key, string value);
        void Apply();
    }

    public interface ISharedPreferencesOnSharedPreferenceChangeListener
    {
        void OnSharedPreferenceChanged(ISharedPreferences sharedPreferences, string key);
    }

    /// <summary>The default preferences, saved on every Apply to {data}/shared_prefs/{package}_preferences.xml
    /// and read back from it at install; listeners hear each key whose value changed.</summary>
    internal sealed class SharedPreferences : ISharedPreferences
    {
        private readonly string path;
        private readonly Dictionary<string, object> values = new();
        private readonly List<ISharedPreferencesOnSharedPreferenceChangeListener> listeners = new();

        internal SharedPreferences(string path)
        {
            this.path = path;
            if (!File.Exists(path)) return;
            foreach (var e in XElement.Load(path).Elements())
            {
                values[(string)e.Attribute("name")] = e.Name.LocalName switch
                {
                    "boolean" => (bool)e.Attribute("value"),
                    "int" => (int)e.Attribute("value"),
                    _ => e.Value,
                };
            }
        }

        internal bool Contains(string key) => values.ContainsKey(key);

        public bool GetBoolean(string key, bool defValue) => values.TryGetValue(key, out var v) ? (bool)v : defValue;

        public int GetInt(string key, int defValue) => values.TryGetValue(key, out var v) ? (int)v : defValue;

        public string GetString(string key, string defValue) => values.TryGetValue(key, out var v) ? (string)v : defValue;

        public ISharedPreferencesEditor Edit() => new Editor(this);

        public void RegisterOnSharedPreferenceChangeListener(ISharedPreferencesOnSharedPreferenceChangeListener listener)
        {
            if (!listeners.Contains(listener)) listeners.Add(listener);
        }

        public void UnregisterOnSharedPreferenceChangeListener(ISharedPreferencesOnSharedPreferenceChangeListener listener) =>
            listeners.Remove(listener);

        private void Apply(Dictionary<string, object> changes)
        {
            var changed = changes.Where(c => !(values.TryGetValue(c.Key, out var v) && Equals(v, c.Value))).Select(c => c.Key).ToList();
            foreach (var change in changes) values[change.Key] = change.Value;
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            new XElement("map", values.Select(v => v.Value switch
            {
                bool b => new XElement("boolean", new XAttribute("name", v.Key), new XAttribute("value", b)),
                int i => new XElement("int", new XAttribute("name", v.Key), new XAttribute("value", i)),
                _ => new XElement("string", new XAttribute("name", v.Key), v.Value),
            })).Save(path);
            foreach (var key in changed)
                foreach (var listener in listeners.ToList()) listener.OnSharedPreferenceChanged(this, key);
        }

        private sealed class Editor : ISharedPreferencesEditor
        {
            private readonly SharedPreferences preferences;
            private readonly Dictionary<string, object> changes = new();

            internal Editor(SharedPreferences preferences) { this.preferences = preferences; }

            public ISharedPreferencesEditor PutBoolean(string key, bool value) => Put(key, value);

            public ISharedPreferencesEditor PutInt(string key, int value) => Put(key, value);

            public ISharedPreferencesEditor PutString(string key, string value) => Put(key, value);

            public void Apply() => preferences.Apply(changes);

            private Editor Put(string key, object value)
            {
                changes[key] = value;
                return this;
            }
        }
    }
}

namespace Android.Content.PM
{
    public class PackageManager : Java.Lang.Object
    {
        public PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags) =>
            GetPackageInfo(packageName, (Android.Content.PM.PackageInfoFlags)0);

        public PackageInfo GetPackageInfo(string packageName, Android.Content.PM.PackageInfoFlags flags)
        {
            Find(packageName);
            return new PackageInfo { VersionName = Device.VersionName, LongVersionCode = Device.VersionCode };
        }

        public ApplicationInfo GetApplicationInfo(string packageName, ApplicationInfoFlags flags) =>
            GetApplicationInfo(packageName, (Android.Content.PM.PackageInfoFlags)0);

        /// <summary>The app is installed as a user app.</summary>
        public ApplicationInfo GetApplicationInfo(string packageName, Android.Content.PM.PackageInfoFlags flags)
        {
            Find(packageName);
            return new ApplicationInfo { Flags = Android.Content.PM.ApplicationInfoFlags.HasCode };
        }

        public void SetComponentEnabledSetting(ComponentName componentName, ComponentEnabledState newState, ComponentEnableOption flags)
        {
            Device.ComponentStates[componentName.Type] = newState;
            Device.Log($"component {componentName}: {newState}");
        }

        private static void Find(string packageName)
        {
            if (packageName != Device.PackageName) throw new NameNotFoundException(packageName);
        }

        public sealed class PackageInfoFlags : Java.Lang.Object
        {
            /// <summary>
            /// The value is dropped here, while Android keeps it in the flags object.
            /// </summary>
            public static PackageInfoFlags Of(long value) => new PackageInfoFlags();
        }

        public sealed class ApplicationInfoFlags : Java.Lang.Object
        {
            public static ApplicationInfoFlags Of(long value) => new ApplicationInfoFlags();
        }

        public class NameNotFoundException : Exception
        {
            public NameNotFoundException(string name) : base(name) { }
        }
    }

    public class PackageInfo : Java.Lang.Object
    {
        public string VersionName { get; init; }
        public long LongVersionCode { get; init; }
    }

    public class ApplicationInfo : Java.Lang.Object
    {
        public ApplicationInfoFlags Flags { get; init; }
    }

    [Flags]
    public enum PackageInfoFlags { }

    [Flags]
    public enum ApplicationInfoFlags { HasCode = 4 }

    public enum ComponentEnabledState { Enabled = 1, Disabled = 2 }

    [Flags]
    public enum ComponentEnableOption { DontKillApp = 1 }

    public enum Permission { Denied = -1, Granted = 0 }

    [Flags]
    public enum ForegroundService { TypeSpecialUse = 0x40000000 }
}
