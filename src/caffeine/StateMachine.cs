using System;
using System.Collections.Generic;
using System.Windows;

namespace caffeine
{
    /// <summary>
    /// Event-driven state machine used by sign-in, broadcast and realtime clients. A handler for
    /// (state, event) wins over a default handler for the event, which wins over a default
    /// transition; an event with none of them is ignored. Handlers return the next state, and
    /// entering a different state calls that state's notification handler.
    /// </summary>
    public class StateMachine<TState, TEvent, TArg>
    {
        private readonly object _lock = new object();
        private readonly Queue<(TEvent, TArg)> _pending = new Queue<(TEvent, TArg)>();
        private bool _processing;
        private readonly Dictionary<(TState, TEvent), Func<TEvent, TArg, TState>> _handlers = new Dictionary<(TState, TEvent), Func<TEvent, TArg, TState>>();
        private readonly Dictionary<TEvent, Func<TEvent, TArg, TState>> _defaultHandlers = new Dictionary<TEvent, Func<TEvent, TArg, TState>>();
        private readonly Dictionary<TEvent, TState> _defaultTransitions = new Dictionary<TEvent, TState>();
        private readonly Dictionary<TState, Action<TState, TState>> _notifications = new Dictionary<TState, Action<TState, TState>>();
        private readonly bool _notifyOnApplicationThread;

        public string Name { get; }
        public TState CurrentState { get; private set; }

        /// <param name="notifyOnApplicationThread">Run the notification handlers on the application's
        /// dispatcher, for machines whose notifications open windows.</param>
        public StateMachine(string name, TState initialState, bool notifyOnApplicationThread = false)
        {
            Name = name;
            CurrentState = initialState;
            _notifyOnApplicationThread = notifyOnApplicationThread;
        }

        public void RegisterStateTransitionHandler(TState state, TEvent evt, Func<TEvent, TArg, TState> handler) { _handlers[(state, evt)] = handler; }
        public void RegisterDefaultStateTransitionHandler(TEvent evt, Func<TEvent, TArg, TState> handler) { _defaultHandlers[evt] = handler; }
        public void RegisterDefaultStateTransition(TEvent evt, TState toState) { _defaultTransitions[evt] = toState; }
        public void RegisterNotificationHandlerForState(TState state, Action<TState, TState> handler) { _notifications[state] = handler; }

        /// <summary>
        /// Events are handled one at a time, in the order they are sent. An event sent while another
        /// is being handled (from a handler, or from another thread such as the UI thread that a
        /// handler is waiting on) is queued, and the thread already handling handles it next; the
        /// lock is never held while a handler or notification runs.
        /// </summary>
        public void ProcessEvent(TEvent evt, TArg arg = default(TArg))
        {
            lock (_lock)
            {
                _pending.Enqueue((evt, arg));
                if (_processing) return;
                _processing = true;
            }
            try
            {
                while (true)
                {
                    (TEvent evt, TArg arg) next;
                    lock (_lock)
                    {
                        if (_pending.Count == 0) { _processing = false; return; }
                        next = _pending.Dequeue();
                    }
                    _Handle(next.evt, next.arg);
                }
            }
            catch
            {
                lock (_lock) { _processing = false; }
                throw;
            }
        }

        private void _Handle(TEvent evt, TArg arg)
        {
            TState fromState = CurrentState, toState;
            if (_handlers.TryGetValue((fromState, evt), out var handler) || _defaultHandlers.TryGetValue(evt, out handler))
            {
                toState = handler(evt, arg);
            }
            else if (!_defaultTransitions.TryGetValue(evt, out toState))
            {
                return;
            }
            CurrentState = toState;
            if (!EqualityComparer<TState>.Default.Equals(fromState, toState) && _notifications.TryGetValue(toState, out var notify))
            {
                if (_notifyOnApplicationThread) { _NotifyOnApplicationThread(notify, fromState, toState); }
                else { notify(fromState, toState); }
            }
        }

        private static void _NotifyOnApplicationThread(Action<TState, TState> notify, TState fromState, TState toState)
        {
            Application.Current.Dispatcher.Invoke(() => notify(fromState, toState));
        }
    }
}
