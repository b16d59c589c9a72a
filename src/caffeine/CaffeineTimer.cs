/*
 * Wraps a DispatcherTimer bound to the application's Dispatcher and keeps every live wrapper in a
 * static list so that all of them can be stopped at once. RegisterTimer builds a wrapper and
 * starts it unless autoStart is false. Each tick calls the caller's handler. After its first tick,
 * a one-shot timer stops itself, drops its DispatcherTimer and leaves the list. Once a wrapper is
 * invalidated, Start and Stop do nothing, so it cannot be restarted.
 */
using System;
using System.Collections.Generic;
using System.Windows.Threading;

namespace caffeine
{
    internal class CaffeineTimer
    {
        public static CaffeineTimer RegisterTimer(TimeSpan interval, EventHandler eventHandler, DispatcherPriority priority, bool recurring, bool autoStart = true)
        {
            CaffeineTimer timer = new CaffeineTimer(interval, eventHandler, priority, recurring);
            
            if (autoStart)
            {
                timer.Start();
            }

            return timer;
        }

        /// <summary>
        /// Stops every registered timer and empties the list. Wrappers still referenced elsewhere
        /// stay alive but do nothing afterwards.
        /// </summary>
        public static void InvalidateTimers()
        {
            lock (_timers)
            {
                _timers.ForEach(timer => timer.Invalidate());

                _timers.RemoveAll(timer => true);
            }
        }

        public bool Recurring { get; private set; }

        private EventHandler _handler;
        private DispatcherTimer _timer;

        private static List<CaffeineTimer> _timers = new List<CaffeineTimer>();

        /// <summary>
        /// Needs System.Windows.Application.Current to exist, because the DispatcherTimer is tied
        /// to its Dispatcher.
        /// </summary>
        private CaffeineTimer(TimeSpan interval, EventHandler eventHandler, DispatcherPriority priority, bool recurring)
        {
            Recurring = recurring;

            _handler = eventHandler;

            _timer = new DispatcherTimer(interval, priority, _InternalHandler, System.Windows.Application.Current.Dispatcher);

            lock (_timers)
            {
                _timers.Add(this);
            }
        }

        private void _InternalHandler(Object sender, EventArgs args)
        {
            lock (this)
            {
                // The handler gets this wrapper as sender, not the inner DispatcherTimer.
                _handler(this, EventArgs.Empty);
            }

            // A one-shot timer tears itself down after its first tick, so it neither fires again
            // nor stays in the registry.
            if (!Recurring)
            {
                lock (_timers)
                {
                    Invalidate();

                    _timers.Remove(this);
                }
            }
        }

        public void Invalidate()
        {
            lock (this)
            {
                if (_timer != null)
                {
                    _timer.Stop();
                    // Clearing the reference makes later Start, Stop and Invalidate calls no-ops.
                    _timer = null;
                }
            }
        }

        public void Stop()
        {
            lock (this)
            {
                if (_timer != null)
                {
                    _timer.Stop();
                }
            }
        }

        public void Start()
        {
            lock (this)
            {
                if (_timer != null)
                {
                    _timer.Start();
                }
            }
        }
    }
}
