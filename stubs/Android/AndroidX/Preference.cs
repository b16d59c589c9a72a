// Stand-in for AndroidX Fragment and Preference: fragments inflated from the app's layout, preferences
// inflated from the app's XML and bound to the default SharedPreferences.
using System.Xml.Linq;
using Android.Content;
using Android.Content.Res;
using Android.Host;
using Android.OS;

namespace AndroidX.Fragment.App
{
    public class FragmentActivity : global::Android.App.Activity
    {
        public FragmentManager SupportFragmentManager => new FragmentManager(Fragments);
    }

    public class FragmentManager : Java.Lang.Object
    {
        internal FragmentManager(IList<Fragment> fragments) { Fragments = fragments; }

        public IList<Fragment> Fragments { get; }
    }

    public class Fragment : Java.Lang.Object
    {
        public FragmentActivity Activity { get; private set; }

        public Context Context => Activity;

        public Resources Resources => Device.Resources;

        public string GetString(int resId) => Device.Resources.GetString(resId);

        public void StartActivity(Intent intent) => Device.StartActivity(intent);

        public virtual void OnResume() { }

        public virtual void OnPause() { }

        internal virtual void OnCreateFragment() { }

        internal void Attach(FragmentActivity activity)
        {
            Activity = activity;
            OnCreateFragment();
        }
    }
}

namespace AndroidX.Preference
{
    public static class PreferenceManager
    {
        public static ISharedPreferences GetDefaultSharedPreferences(Context context) => Device.Preferences;
    }

    public abstract class PreferenceFragmentCompat : AndroidX.Fragment.App.Fragment
    {
        private readonly Dictionary<string, Preference> preferences = new();

        public abstract void OnCreatePreferences(Bundle savedInstanceState, string rootKey);

        /// <summary>
        /// Always passes null state and root key; AndroidX passes the saved state and the
        /// fragment's root-key argument.
        /// </summary>
        internal override void OnCreateFragment() => OnCreatePreferences(null, null);

        /// <summary>Every element with a key becomes a preference; switches become SwitchPreferenceCompat.</summary>
        public void SetPreferencesFromResource(int preferencesResId, string key)
        {
            // The key argument is ignored here; in AndroidX it picks the preference whose subtree
            // becomes the screen.
            foreach (var e in Device.Resources.Xml(preferencesResId).DescendantsAndSelf().Where(e => Resources.Attr(e, "key") != null))
            {
                var preference = e.Name.LocalName.EndsWith("SwitchPreferenceCompat") ? new SwitchPreferenceCompat() : new Preference();
                preference.Inflate(e);
                preferences[preference.Key] = preference;
            }
        }

        public Preference FindPreference(string key) => preferences.GetValueOrDefault(key);
    }

    public class Preference : Java.Lang.Object
    {
        private Intent intent;

        public event EventHandler<PreferenceClickEventArgs> PreferenceClick;

        public string Summary { get; set; }

        public bool Visible { get; set; }

        public bool Enabled { get; set; }

        internal string Key { get; private set; }

        /// <summary>The user's tap: the preference's own action, then its click handler, or else its intent.</summary>
        public void PerformClick()
        {
            if (!Enabled) return;
            OnClick();
            if (PreferenceClick != null) PreferenceClick(this, new PreferenceClickEventArgs());
            else if (intent != null) Device.StartActivity(intent);
        }

        protected virtual void OnClick() { }

        /// <summary>The XML's default is saved when the key has no value yet, as AndroidX does on inflation.</summary>
        internal void Inflate(XElement e)
        {
            Key = Resources.Attr(e, "key");
            Summary = Device.Resources.Resolve(Resources.Attr(e, "summary"));
            Visible = Resources.Attr(e, "isPreferenceVisible") != "false";
            Enabled = Resources.Attr(e, "enabled") != "false";
            var action = e.Element("intent") is { } i ? Resources.Attr(i, "action") : null;
            if (action != null) intent = new Intent(action).SetFlags(ActivityFlags.NewTask);
            var defaultValue = Resources.Attr(e, "defaultValue");
            if (defaultValue != null && !Device.Preferences.Contains(Key)) SetDefault(defaultValue);
        }

        private protected virtual void SetDefault(string value) => Device.Preferences.Edit().PutString(Key, value).Apply();

        public class PreferenceClickEventArgs : EventArgs { }
    }

    public class TwoStatePreference : Preference
    {
        public bool Checked
        {
            get => Device.Preferences.GetBoolean(Key, false);
            set => Device.Preferences.Edit().PutBoolean(Key, value).Apply();
        }

        protected override void OnClick() => Checked = !Checked;

        private protected override void SetDefault(string value) => Checked = bool.Parse(value);
    }

    public class SwitchPreferenceCompat : TwoStatePreference { }
}
