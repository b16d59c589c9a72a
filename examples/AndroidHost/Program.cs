// Host example: does Android's part for the keep-awake app on the stand-in device (stubs/Android):
// installs it, launches it from the launcher, adds its quick-settings tile and taps it, advances the
// clock, sends SCREEN_OFF, uses a launcher shortcut, and prints what the app did.
using Android.App;
using Android.Content;
using Android.Host;
using Android.Provider;
using Android.Service.QuickSettings;
using AndroidX.Fragment.App;
using AndroidX.Preference;
using Caffeine.Activities;

var data = Path.Combine(Path.GetTempPath(), "caffeine-android-host");
if (Directory.Exists(data)) Directory.Delete(data, true);
Device.Install(typeof(MainActivity).Assembly, data);
Device.Log = line => Console.WriteLine("  " + line);
TileService tile = null;

void State() => Console.WriteLine(
    $"  => tile {tile?.QsTile}; services [{string.Join(", ", Device.RunningServices.Select(s => s.GetType().Name))}]; " +
    $"wake lock held: {Device.WakeLocks.Any(w => w.IsHeld)}; notifications: {Device.Notifications.Count}; " +
    $"screen_off_timeout: {Settings.System.GetInt(null, Settings.System.ScreenOffTimeout)}");

Console.WriteLine("The launcher icon is tapped:");
Device.LaunchApp();
Console.WriteLine("The instructions are confirmed:");
Device.Dialogs.Single().ClickPositiveButton();
var settings = (PreferenceFragmentCompat)((FragmentActivity)Device.TopActivity).SupportFragmentManager.Fragments.Single();

Console.WriteLine("The tile is added to quick settings:");
tile = Device.AddTile();
State();
Console.WriteLine("The tile is tapped:");
tile.OnClick();
State();
Console.WriteLine("A minute passes:");
Device.AdvanceTime(60_000);
State();
Console.WriteLine("The tile is tapped again:");
tile.OnClick();
State();

Console.WriteLine("Time limit set to 5 minutes, the tile tapped, a second passes:");
PreferenceManager.GetDefaultSharedPreferences(Application.Context).Edit().PutString("settings_timer", "300000").Apply();
tile.OnClick();
Device.AdvanceTime(1_000);
State();
Console.WriteLine("5 minutes pass:");
Device.AdvanceTime(300_000);
State();

Console.WriteLine("\"Turn off with the screen\" switched on, the tile tapped, the screen turns off:");
settings.FindPreference("settings_auto_off").PerformClick();
tile.OnClick();
Device.SendBroadcast(new Intent("android.intent.action.SCREEN_OFF"));
State();
Console.WriteLine("The quick-settings panel is opened again:");
tile.OnStartListening();
State();

Console.WriteLine("Compatible mode switched on, without the write-settings permission:");
settings.FindPreference("settings_compatible_mode").PerformClick();
Console.WriteLine("The permission is granted, the panel opened, the tile tapped:");
Device.CanWriteSettings = true;
tile.OnStartListening();
tile.OnClick();
State();
Console.WriteLine("The launcher shortcut \"Turn off\" is used:");
Device.LaunchShortcut("off");
State();
Console.WriteLine("The quick-settings panel is opened again:");
tile.OnStartListening();
State();
