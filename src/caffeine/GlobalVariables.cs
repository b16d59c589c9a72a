/*
 * Process-wide state shared by tile, services and receiver; the handler posts to the main thread.
 */
using Android.OS;

namespace Caffeine
{
    public static class GlobalVariables
    {
        public static Handler handler = new Handler(Looper.MainLooper);
        public static bool isCaffeineOn = false;
        public static bool isTimerActivated = false;
    }
}
