// Stand-in for AndroidX Core: ActivityCompat, ContextCompat, PackageInfoCompat, NotificationCompat,
// WindowCompat and NestedScrollView.
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Host;
using Android.Views;

namespace AndroidX.Core.App
{
    public static class ActivityCompat
    {
        /// <summary>The user's answer is the host's to give; the request is only recorded.</summary>
        public static void RequestPermissions(Activity activity, string[] permissions, int requestCode) =>
            Device.Log("permission requested: " + string.Join(", ", permissions));
    }

    public class NotificationCompat
    {
        public class Builder : Java.Lang.Object
        {
            private readonly Notification notification = new Notification();

            public Builder(Context context, string channelId) { }

            public Builder SetContentTitle(string title)
            {
                notification.Title = title;
                return this;
            }

            public Builder SetContentText(string text)
            {
                notification.Text = text;
                return this;
            }

            // Plain: icon, colour, time, tap target and action are not drawn here.
            public Builder SetSmallIcon(int icon) => this;

            public Builder SetShowWhen(bool show) => this;

            public Builder SetContentIntent(PendingIntent intent) => this;

            public Builder AddAction(int icon, string title, PendingIntent intent) => this;

            public Builder SetColor(int argb) => this;

            public Notification Build() => notification;
        }
    }
}

namespace AndroidX.Core.Content
{
    public static class ContextCompat
    {
        /// <summary>Granted when the manifest asks for it: install-time grants, as below API 33.</summary>
        public static Permission CheckSelfPermission(Context context, string permission) =>
            Device.Permissions.Contains(permission) ? Permission.Granted : Permission.Denied;
    }
}

namespace AndroidX.Core.Content.PM
{
    public static class PackageInfoCompat
    {
        public static long GetLongVersionCode(PackageInfo info) => info.LongVersionCode;
    }
}

namespace AndroidX.Core.View
{
    public static class WindowCompat
    {
        /// <summary>Plain: nothing is drawn here.</summary>
        public static void SetDecorFitsSystemWindows(Window window, bool decorFitsSystemWindows) { }
    }
}

namespace AndroidX.Core.Widget
{
    public class NestedScrollView : global::Android.Views.View
    {
        /// <summary>Plain: nothing scrolls here.</summary>
        public void SmoothScrollTo(int x, int y) { }
    }
}
