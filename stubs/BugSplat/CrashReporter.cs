// Stand-in for the BugSplat crash reporter's BugSplat.CrashReporter (not served on NuGet):
// it keeps the user details the app attaches to crash reports; no report is sent anywhere.
namespace BugSplat
{
    public static class CrashReporter
    {
        public static string Email { get; set; }
        public static string User { get; set; }
        public static string UserDescription { get; set; }
    }
}
