// The Android app's jobs, run on the stand-in device as examples/AndroidHost joins them, then the rules they rest on.
using Android.App;
using Android.Content;
using Android.Host;
using Android.Provider;
using Android.Service.QuickSettings;
using AndroidX.Fragment.App;
using AndroidX.Preference;
using Caffeine.Activities;
using Caffeine.Services;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Caffeine.AndroidTests;

public class AppTests
{
    private readonly ISharedPreferences prefs;
    private readonly TileService tile;

    public AppTests()
    {
        // Every test installs into a new temporary folder. The static flags are cleared because
        // they outlive a single test. Running tests in parallel is off because this shared state
        // is process-wide.
        Device.Install(typeof(MainActivity).Assembly, Directory.CreateTempSubdirectory().FullName);
        GlobalVariables.isCaffeineOn = GlobalVariables.isTimerActivated = false;
        prefs = PreferenceManager.GetDefaultSharedPreferences(Application.Context);
        // Until the instructions are dismissed, taps open the settings instead of acting, as the
        // test below shows.
        Set("key_instructions_dismissed", true);
        tile = Device.AddTile();
    }

    private static int Timeout => Settings.System.GetInt(null, Settings.System.ScreenOffTimeout);

    private void Set(string key, bool value) => prefs.Edit().PutBoolean(key, value).Apply();

    private void Set(string key, string value) => prefs.Edit().PutString(key, value).Apply();

    private static PreferenceFragmentCompat SettingsScreen()
    {
        Device.LaunchApp();
        return (PreferenceFragmentCompat)((FragmentActivity)Device.TopActivity).SupportFragmentManager.Fragments.Single();
    }

    private void AssertOff()
    {
        Assert.Equal(TileState.Inactive, tile.QsTile.State);
        Assert.Empty(Device.RunningServices);
        Assert.False(GlobalVariables.isCaffeineOn);
    }

    [Fact]
    public void TileTapTurnsKeepAwakeOnAndOff()
    {
        tile.OnClick();
        Device.AdvanceTime(10_000);
        Assert.Equal(TileState.Active, tile.QsTile.State);
        Assert.IsType<CaffeineWakelockService>(Assert.Single(Device.RunningServices));
        Assert.True(Device.WakeLocks.Single().IsHeld);

        tile.OnClick();
        AssertOff();
        Assert.Equal("Caffeine", tile.QsTile.Label);
        Assert.False(Device.WakeLocks.Single().IsHeld);

        Set("settings_allow_dimming", true);
        tile.OnClick();
        Assert.Equal("Caffeine (ScreenDim)", Device.WakeLocks.Last().ToString());
    }

    [Fact]
    public void CyclingPresetsStepWithTapsWithinFiveSecondsThenStop()
    {
        Set("settings_timer", "-1");
        tile.OnClick();
        var labels = new List<string>();
        for (var i = 0; i < 4; i++)
        {
            Device.AdvanceTime(1_000);
            tile.OnClick();
            labels.Add(tile.QsTile.Label);
        }
        // Each tap within five seconds of the previous one steps to the next preset: 10, 30 and 60
        // minutes, then no limit. A label shows one second less than the preset.
        Assert.Equal(["09:59", "29:59", "59:59", "∞"], labels);

        Device.AdvanceTime(1_000);
        // A tap after the unlimited preset stops keep-awake instead of wrapping around.
        tile.OnClick();
        AssertOff();
    }

    [Fact]
    public void LimitedRunCountsDownOnTheTileAndStopsByItself()
    {
        Set("settings_timer", "300000");
        tile.OnClick();
        Device.AdvanceTime(0);
        // A 300,000 ms run shows "04:59" right after it starts. After 299 more seconds it shows
        // "00:00" and is still on. It stops by itself once the full 300 seconds have passed.
        Assert.Equal("04:59", tile.QsTile.Label);
        Device.AdvanceTime(299_000);
        Assert.Equal("00:00", tile.QsTile.Label);
        Assert.True(GlobalVariables.isCaffeineOn);

        Device.AdvanceTime(1_000);
        AssertOff();
        Assert.Equal("Caffeine", tile.QsTile.Label);
    }

    [Fact]
    public void CompatibleModeRaisesTheSystemTimeoutAndRestoresIt()
    {
        Set("settings_compatible_mode", true);
        Device.CanWriteSettings = true;
        Device.SystemSettings[Settings.System.ScreenOffTimeout] = 120_000;
        // OnStartListening saves the current timeout, 120,000 ms. Turning off puts it back after
        // the run has held the timeout at int.MaxValue.
        tile.OnStartListening();
        tile.OnClick();
        Assert.IsType<CaffeineTimeoutService>(Assert.Single(Device.RunningServices));
        Assert.Equal(int.MaxValue, Timeout);
        Assert.Empty(Device.WakeLocks);

        tile.OnClick();
        AssertOff();
        Assert.Equal(120_000, Timeout);
    }

    [Fact]
    public void CompatibleModeWithoutWritePermissionSendsTheUserToGrantIt()
    {
        Set("settings_compatible_mode", true);
        tile.OnClick();
        var intent = Assert.Single(Device.StartedActivities);
        Assert.Equal(Settings.ActionManageWriteSettings, intent.Action);
        Assert.Equal("package:moe.ixlalix.caffeine", intent.Data.ToString());
        AssertOff();
        // Without write permission the system timeout is left at its starting value.
        Assert.Equal(60_000, Timeout);
    }

    [Fact]
    public void ToggleActivityFollowsTheStatusExtra()
    {
        var on = new List<bool>();
        foreach (var shortcut in new[] { "on", "on", "off", "off", "toggle" })
        {
            Device.LaunchShortcut(shortcut);
            on.Add(GlobalVariables.isCaffeineOn && Device.RunningServices.Single() is CaffeineWakelockService);
        }
        // After the toggle switched it on, a Status value other than the shortcuts' values turns
        // it off. No activity stays open afterwards.
        Application.Context.StartActivity(new Intent(Application.Context, typeof(ToggleActivity)).PutExtra("Status", 7));
        on.Add(GlobalVariables.isCaffeineOn);

        Assert.Equal([true, true, false, false, true, false], on);
        Assert.Empty(Device.RunningServices);
        Assert.Empty(Device.Activities);
    }

    [Fact]
    public void UntilTheInstructionsAreDismissedTileAndToggleOpenSettings()
    {
        Set("key_instructions_dismissed", false);
        tile.OnClick();
        Device.LaunchShortcut("on");
        Assert.IsType<SettingsActivity>(Device.TopActivity);
        // One dialog comes from the tile tap and one from the shortcut. Accepting the first one
        // dismisses the instructions.
        Assert.Equal(2, Device.Dialogs.Count);
        AssertOff();

        Device.Dialogs.First().ClickPositiveButton();
        Device.LaunchShortcut("on");
        Assert.True(GlobalVariables.isCaffeineOn);
    }

    [Fact]
    public void ScreenOffTurnsKeepAwakeOffOnlyWithAutoOff()
    {
        tile.OnClick();
        Device.SendBroadcast(new Intent("android.intent.action.SCREEN_OFF"));
        Assert.True(GlobalVariables.isCaffeineOn);
        Assert.Single(Device.RunningServices);

        Set("settings_auto_off", true);
        Device.SendBroadcast(new Intent("android.intent.action.SCREEN_OFF"));
        Assert.False(GlobalVariables.isCaffeineOn);
        Assert.Empty(Device.RunningServices);
        Assert.False(Device.WakeLocks.Single().IsHeld);
        tile.OnStartListening();
        Assert.Equal(TileState.Inactive, tile.QsTile.State);
    }

    [Fact]
    public void SevenTapsOnTheVersionRevealExpertMode()
    {
        var settings = SettingsScreen();
        var version = settings.FindPreference("settings_version");
        Assert.Equal("1.0 (1)", version.Summary);
        // Eight taps give six toasts. The first two taps are silent, taps three to six count down
        // from four, the seventh reveals expert mode, and the eighth says it is already there.
        for (var i = 0; i < 8; i++) version.PerformClick();

        Assert.True(settings.FindPreference("settings_expert_mode").Visible);
        Assert.Equal(["4 more taps to expert mode.", "3 more taps to expert mode.", "2 more taps to expert mode.",
            "1 more tap to expert mode.", "Expert mode is now available.", "Expert mode is already available."], Device.Toasts);
    }

    [Fact]
    public void TileTitleIsSavedWithoutNewlinesAndShownOnTheTile()
    {
        SettingsScreen();
        Set("settings_tile_title", "Stay\nawake");
        // A newline in the title is saved as a space.
        Assert.Equal("Stay awake", prefs.GetString("settings_tile_title", null));
        tile.OnStartListening();
        Assert.Equal("Stay awake", tile.QsTile.Label);
    }

    [Fact]
    public void TileTextFallsBackToTheAppNameAndShowsUnwrappedMinutes()
    {
        Set("settings_tile_title", "  ");
        tile.OnStartListening();
        Assert.Equal("Caffeine", tile.QsTile.Label);

        Set("settings_timer", "3665000");
        tile.OnClick();
        Device.AdvanceTime(0);
        // 3,665,000 ms is 61 minutes 5 seconds. It shows as "61:04", so minutes are not folded
        // into hours.
        Assert.Equal("61:04", tile.QsTile.Label);
    }

    [Fact]
    public void UnparsableTimerCyclesAndOnlyTapsWithinFiveSecondsStep()
    {
        Set("settings_timer", "not a number");
        tile.OnClick();
        // At 4 s the second tap falls within the five-second window and steps the preset. Six
        // seconds later it is outside, so the tap stops instead.
        Device.AdvanceTime(4_000);
        tile.OnClick();
        Assert.Equal("09:59", tile.QsTile.Label);

        Device.AdvanceTime(6_000);
        tile.OnClick();
        AssertOff();
    }

    [Fact]
    public void OnStartListeningSavesTimeoutsUpToThirtyMinutesAndRestoresHigherOnes()
    {
        Set("settings_compatible_mode", true);
        Device.SystemSettings[Settings.System.ScreenOffTimeout] = 1_800_000;
        tile.OnStartListening();
        // A timeout of exactly 30 minutes (1,800,000 ms) is saved.
        Assert.Equal(1_800_000, prefs.GetInt("system_screen_off_timeout", 0));

        Device.SystemSettings[Settings.System.ScreenOffTimeout] = 1_800_001;
        tile.OnStartListening();
        // 1,800,001 ms is not saved, and without write permission it cannot be replaced.
        Assert.Equal(1_800_001, Timeout);
        Device.CanWriteSettings = true;
        tile.OnStartListening();
        // Once writing is allowed, the saved 1,800,000 ms replaces the higher value.
        Assert.Equal(1_800_000, Timeout);
    }
}
