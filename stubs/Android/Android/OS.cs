// Stand-in for android.os: Bundle, IBinder, Handler and the main Looper on the device's virtual clock,
// Build.VERSION, and PowerManager with its wake locks.
using Android.Host;

namespace Android.OS
{
    public class Bundle : Java.Lang.Object { }

    public interface IBinder { }

    /// <summary>The main thread's message queue. Posted callbacks run, in time order, when the host advances
    /// the clock with Device.AdvanceTime.</summary>
    public sealed class Looper : Java.Lang.Object
    {
        private readonly List<(long When, long Seq, Handler Handler, Action Callback)> queue = new();
        private long seq;

        public static Looper MainLooper { get; } = new Looper();

        internal long Now { get; private set; }

        internal void Reset()
        {
            queue.Clear();
            Now = 0;
        }

        internal void Enqueue(Handler handler, Action callback, long when) => queue.Add((when, seq++, handler, callback));

        internal void Remove(Handler handler) => queue.RemoveAll(m => m.Handler == handler);

        internal void RunUntil(long time)
        {
            while (true)
            {
                var due = queue.Where(m => m.When <= time).OrderBy(m => m.When).ThenBy(m => m.Seq).FirstOrDefault();
                if (due.Callback == null) break;
                queue.Remove(due);
                Now = due.When;
                due.Callback();
            }
            Now = time;
        }
    }

    public class Handler : Java.Lang.Object
    {
        private readonly Looper looper;

        public Handler(Looper looper) { this.looper = looper; }

        public bool Post(Action action) => PostDelayed(action, 0);

        public bool PostDelayed(Action action, long delayMillis)
        {
            looper.Enqueue(this, action, looper.Now + delayMillis);
            return true;
        }

        /// <summary>The app passes null, which removes every callback of this handler.</summary>
        public void RemoveCallbacksAndMessages(Java.Lang.Object token) => looper.Remove(this);
    }

    public enum BuildVersionCodes { NMr1 = 25 }

    public static class Build
    {
        public static class VERSION
        {
            /// <summary>API 25, the last level with quick-settings tiles that is below every level the app checks
            /// (26 and up), so it agrees with OperatingSystem.IsAndroidVersionAtLeast, which is false here.</summary>
            public static BuildVersionCodes SdkInt => BuildVersionCodes.NMr1;
        }
    }

    [Flags]
    public enum WakeLockFlags { ScreenDim = 6, ScreenBright = 10 }

    public class PowerManager : Java.Lang.Object
    {
        public bool IsIgnoringBatteryOptimizations(string packageName) =>
            packageName == Device.PackageName && Device.IgnoringBatteryOptimizations;

        public WakeLock NewWakeLock(WakeLockFlags levelAndFlags, string tag)
        {
            var wakeLock = new WakeLock(levelAndFlags, tag);
            Device.WakeLocks.Add(wakeLock);
            return wakeLock;
        }

        /// <summary>Reference counted, as Android's wake locks are by default.</summary>
        public class WakeLock : Java.Lang.Object
        {
            private readonly WakeLockFlags level;
            private readonly string tag;
            private int count;

            internal WakeLock(WakeLockFlags level, string tag)
            {
                this.level = level;
                this.tag = tag;
            }

            public bool IsHeld => count > 0;

            public void Acquire()
            {
                count++;
                Device.Log($"wake lock acquired: {this}");
            }

            public void Release()
            {
                if (count == 0) throw new InvalidOperationException("WakeLock under-locked " + tag);
                count--;
                Device.Log($"wake lock released: {this}");
            }

            public override string ToString() => $"{tag} ({level})";
        }
    }
}
