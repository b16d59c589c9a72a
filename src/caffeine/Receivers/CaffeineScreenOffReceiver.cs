/*
 * Stops whichever Caffeine service is running when the screen turns off, if the auto-off setting
 * is on, and clears the handler queue and shared flags so the tile reads off. Each service creates
 * its own instance and calls Create in OnCreate and Destroy in OnDestroy.
 */
using Android.App;
using Android.Content;
using AndroidX.Preference;
using Application = Android.App.Application;

namespace Caffeine.Receivers
{
    [BroadcastReceiver(Name = "moe.ixlalix.caffeine.CaffeineScreenOffReceiver", Enabled = true, Exported = true)]
    public class CaffeineScreenOffReceiver : BroadcastReceiver
    {
        public override void OnReceive(Context? context, Intent? intent)
        {
            if (PreferenceManager.GetDefaultSharedPreferences(context).GetBoolean("settings_auto_off", false))
            {
                context.StopService(new Intent(context, typeof(Services.CaffeineWakelockService)));
                context.StopService(new Intent(context, typeof(Services.CaffeineTimeoutService)));
                GlobalVariables.handler.RemoveCallbacksAndMessages(null);
                GlobalVariables.isCaffeineOn = false;
                GlobalVariables.isTimerActivated = false;
            }
        }

        public void Create()
        {
            IntentFilter filter = new IntentFilter();

            // Screen-off broadcasts reach only receivers registered at runtime, hence this
            // registration on the application context.
            filter.AddAction("android.intent.action.SCREEN_OFF");
            Application.Context.RegisterReceiver(this, filter);
        }

        public void Destroy()
        {
            Application.Context.UnregisterReceiver(this);
        }
    }
}
