// Stand-in for android.view and android.widget: views as plain objects with visibility and clicks,
// and toasts, which the device records as shown.
using Android.Content;
using Android.Host;

namespace Android.Views
{
    public enum ViewStates { Visible = 0, Gone = 8 }

    public enum FeedbackConstants { KeyboardTap = 3 }

    public class View : Java.Lang.Object
    {
        public ViewStates Visibility { get; set; }

        public event EventHandler Click;

        /// <summary>Plain: there is no vibrator here.</summary>
        public bool PerformHapticFeedback(FeedbackConstants feedbackConstant) => true;
    }

    public class Window : Java.Lang.Object { }
}

namespace Android.Widget
{
    public class Toolbar : Views.View { }

    public class Button : Views.View { }

    public enum ToastLength { Short = 0, Long = 1 }

    public class Toast : Java.Lang.Object
    {
        private readonly string text;

        private Toast(string text) { this.text = text; }

        public static Toast MakeText(Context context, int resId, ToastLength duration) => new Toast(context.GetString(resId));

        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast(text);

        public void Show()
        {
            Device.Toasts.Add(text);
            Device.Log("toast: " + text);
        }

        /// <summary>Plain: a shown toast stays in the device's record.</summary>
        public void Cancel() { }
    }
}
