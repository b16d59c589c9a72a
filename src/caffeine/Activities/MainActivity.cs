/*
 * Launcher entry point that does nothing but open the settings screen; because it is declared with
 * NoHistory, it is not kept on the back stack once SettingsActivity starts.
 */
using Android.Content;
using Android.OS;
using Android.App;
using AndroidX.AppCompat.App;

namespace Caffeine.Activities;

[Activity(Name = "moe.ixlalix.caffeine.MainActivity",
    Label = "@string/app_name",
    Theme = "@style/AppTheme",
    Exported = true,
    MainLauncher = true,
    NoHistory = true)]
[MetaData("android.app.shortcuts",
    Resource = "@xml/shortcuts")]
public class MainActivity : AppCompatActivity
{
    protected override void OnCreate(Bundle? savedInstanceState)
    {
        base.OnCreate(savedInstanceState);
        // Application.Context is used as the intent's package context, while the start itself goes
        // through this activity.
        StartActivity(new Intent(Application.Context, typeof(SettingsActivity)));
    }
}
