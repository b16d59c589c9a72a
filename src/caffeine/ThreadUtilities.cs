using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;


namespace caffeine
{
    /// <summary>
    /// This class will create threads and maintain a handle to the threads until termination.
    /// </summary>
    public class ThreadUtilities
    {
        private static readonly TimeSpan kDefaultDeferDelay = TimeSpan.FromMilliseconds(5);

        /// <summary>
        /// Maps each spawned thread to its parent token; a null value means a top-level thread. Use
        /// this only under _lock.
        /// </summary>
        private static Dictionary<Thread, CancellationToken?> _applicationThreads = new Dictionary<Thread, CancellationToken?>();
        private static CancellationTokenSource _cts = new CancellationTokenSource();
        private static readonly object _lock = new object();

        /// <summary>
        /// Runs the delegate in a loop until the linked token is cancelled by the app, the parent,
        /// TerminateApplicationThreads, or the delegate itself setting terminate.
        /// </summary>
        private static void Spawn(object ts)
        {
            List<CancellationToken> tokens = new List<CancellationToken>();
            // A None token is treated as a sign that shutdown is under way, and no work is run.
            if ((Application.Current as App).ApplicationCancellationToken == CancellationToken.None)
            {
                Log.Info("Attempt to spawn a thread  when shutting down, ignore.");
                return;
            }

            // Add the application cancellation token by default
            tokens.Add((Application.Current as App).ApplicationCancellationToken);
            
            lock(_lock)
            {
                // If TerminateApplicationThreads swapped the map before this point, this thread
                // was on its kill list, so it exits without running.
                CancellationToken? possibleParentToken; // Parent will return null if this was a top-level thread (dispatch).
                if (!_applicationThreads.TryGetValue(Thread.CurrentThread, out possibleParentToken))
                {
                    return;
                }
                if (possibleParentToken != null)
                {
                    tokens.Add((CancellationToken)possibleParentToken);
                }

                // Add the static member 
                tokens.Add(_cts.Token);
            }
            
            // Create an outer token that is the union of all tokens.
            using (CancellationTokenSource outerTokenSource = CancellationTokenSource.CreateLinkedTokenSource(tokens.ToArray()))
            {
                var ct = outerTokenSource.Token;
                var start = ts as CaffeineThreadStart;
            
                while (!ct.IsCancellationRequested)
                {
                    try
                    {
                        bool terminate = false;
                        // The delegate is called again each time it returns, so each call should
                        // block or wait, or the loop will spin.
                        start(ref terminate);
                        if (terminate)
                        {
                            outerTokenSource.Cancel();
                        }

                    }
                    catch (ThreadInterruptedException)
                    {
                        // we can just start over and wait, wait will throw exception if we've been cancelled
                        Log.Debug("Thread interrupted, will try again.");
                    }
                }
            }

            // cleanup, remove from the handle list
            lock (_lock)
            {
                // If TerminateApplicationThreads has swapped the map, this thread is no longer in
                // it, and Remove does nothing.
                _applicationThreads.Remove(Thread.CurrentThread);
            }
        }

        public delegate void CaffeineThreadStart(ref bool shouldTerminate);

        internal static void SpawnThread(CaffeineThreadStart start, CancellationToken? cancelToken)
        {
            var t = new Thread(Spawn);
            lock(_lock)
            {
                // Registered before Start, so Spawn finds its own entry unless the map is swapped first.
                _applicationThreads.Add(t, cancelToken);
            }
            t.Start(start);
        }

        public static void TerminateApplicationThreads()
        {
            // prevent another thread from getting created
            Dictionary<Thread, CancellationToken?> killList;

            lock(_lock)
            {
                // The map is swapped for a new one, so threads started afterwards are tracked
                // apart from the ones being cancelled.
                killList = _applicationThreads;
                _applicationThreads = new Dictionary<Thread, CancellationToken?>(); // they will remove themselves after they are terminated
                _cts.Cancel();
                _cts.Dispose();
                // A new source lets threads spawned later run again; only threads that already
                // linked the old token are cancelled.
                _cts = new CancellationTokenSource();
            }

            foreach( var kvp in killList)
            {
                var thread = kvp.Key;
                // any threads that are sleeping... interrupt them so they can try again.
                if (thread.ThreadState == ThreadState.WaitSleepJoin)
                {
                    thread.Interrupt();
                }
            }
        }

        public static void Defer(Action action)
        {
            Defer(kDefaultDeferDelay, action);
        }

        /// <summary>
        /// Async void: exceptions thrown by the action are not returned to the caller. After the
        /// await the action runs on the caller's synchronization context, or on a pool thread if
        /// there is none.
        /// </summary>
        public static async void Defer(TimeSpan delay, Action action)
        {
            await Task.Delay(delay);
            action();
        }
    }
}
