// Stand-in for AndroidX AppCompat (AppCompatActivity, AlertDialog, ContextThemeWrapper) and the Material
// Components views and colours the settings screen uses.
using Android.App;
using Android.Content;
using Android.Host;

namespace AndroidX.AppCompat.App
{
    public class AppCompatActivity : AndroidX.Fragment.App.FragmentActivity { }

    /// <summary>Shown dialogs are kept by the device (Device.Dialogs) until a button closes them.</summary>
    public class AlertDialog : Java.Lang.Object
    {
        private string title;
        private string message;
        private string positiveText;
        private EventHandler<DialogClickEventArgs> positiveHandler;

        /// <summary>The user's press on the positive button: its handler runs and the dialog closes.</summary>
        public void ClickPositiveButton()
        {
            Device.Log($"dialog button pressed: {positiveText}");
            Device.Dialogs.Remove(this);
            positiveHandler?.Invoke(this, new DialogClickEventArgs());
        }

        public class Builder : Java.Lang.Object
        {
            private readonly AlertDialog dialog = new AlertDialog();

            public Builder(Context context) { }

            public Builder SetTitle(string title)
            {
                dialog.title = title;
                return this;
            }

            public Builder SetMessage(string message)
            {
                dialog.message = message;
                return this;
            }

            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler)
            {
                dialog.positiveText = text;
                dialog.positiveHandler = handler;
                return this;
            }

            /// <summary>Plain: there is no back key here to cancel a dialog.</summary>
            public Builder SetCancelable(bool cancelable) => this;

            public AlertDialog Show()
            {
                Device.Dialogs.Add(dialog);
                Device.Log($"dialog: {dialog.title}: {dialog.message} [{dialog.positiveText}]");
                return dialog;
            }
        }
    }
}

namespace AndroidX.AppCompat.View
{
    /// <summary>Plain: themes are not applied here.</summary>
    public class ContextThemeWrapper : ContextWrapper
    {
        public ContextThemeWrapper(Context context, int themeResId) { }
    }
}

namespace Google.Android.Material.Card
{
    public class MaterialCardView : global::Android.Views.View { }
}

namespace Google.Android.Material.Color
{
    public static class DynamicColors
    {
        /// <summary>Dynamic colours need API 31, so below it nothing is applied, as on Android.</summary>
        public static void ApplyToActivityIfAvailable(Activity activity) { }
    }
}
