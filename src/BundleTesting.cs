/*
 * Three public static, writable strings: a Windows shell app launch path, the macOS Terminal
 * executable path and a Steam launch URL.
 */
using UnityEngine;
using Debug = UnityEngine.Debug;

public static class BundleTesting
{
    public static string MicrosoftLaunchString = "shell:AppsFolder\\BratatorLLC.BriraDor_<PUBLISHER_ID>!BRIRADOR";
    public static string OSXTerminalLocation = "/System/Applications/Utilities/Terminal.app/Contents/MacOS/Terminal";
    public static string SteamVRLaunchString = "steam://rungameid/<STEAM_APP_ID>";
}
