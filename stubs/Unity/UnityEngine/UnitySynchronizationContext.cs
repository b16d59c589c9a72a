// Stand-in for Unity's UnitySynchronizationContext: on the editor's main thread, the continuations of awaits are
// queued and run by the editor loop (EditorApplication.update), as Unity does, instead of on pool threads.
using System.Collections.Concurrent;
using System.Threading;

namespace UnityEngine
{
    public sealed class UnitySynchronizationContext : SynchronizationContext
    {
        readonly ConcurrentQueue<(SendOrPostCallback callback, object state)> queue = new ConcurrentQueue<(SendOrPostCallback, object)>();
        readonly int mainThreadId = Thread.CurrentThread.ManagedThreadId;

        // Makes the calling thread the main thread; returns the context it replaced.
        public static SynchronizationContext InitializeSynchronizationContext()
        {
            var previous = Current;
            var context = new UnitySynchronizationContext();
            SetSynchronizationContext(context);
            UnityEditor.EditorApplication.update += context.ExecuteTasks;
            return previous;
        }

        public override void Post(SendOrPostCallback d, object state) => queue.Enqueue((d, state));

        public override void Send(SendOrPostCallback d, object state)
        {
            if (Thread.CurrentThread.ManagedThreadId == mainThreadId) d(state);
            else
            {
                using var done = new ManualResetEventSlim();
                Post(s => { d(s); done.Set(); }, state);
                done.Wait();
            }
        }

        // Runs what was queued before the call; what those callbacks queue waits for the next call, as in Unity.
        public void ExecuteTasks()
        {
            for (int n = queue.Count; n > 0 && queue.TryDequeue(out var work); n--) work.callback(work.state);
        }
    }
}
