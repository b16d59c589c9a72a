using solrarel;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace caffeine
{
    /// <summary>
    /// The stream of messages shown beside the broadcast: viewers' reactions from the realtime
    /// service while live, and the app's own notices. Defer holds messages back while an
    /// instruction is on the overlay, then delivers them in order. Each message goes to the reaction
    /// panel and to the overlay of the game in the broadcast (ShowInGame).
    /// </summary>
    public static class ReactionWindowSource
    {
        public delegate void MessageReceivedDelegate(IOverlayMessage message);
        public static event MessageReceivedDelegate MessageReceived;

        private static RealtimeClient<Reaction> _reactions;
        private static readonly Queue<IOverlayMessage> _deferred = new Queue<IOverlayMessage>();
        private static DateTime _deferredUntil = DateTime.MinValue;
        private static int _hiddenMessages;

        /// <summary>
        /// Whether a message pops up in the game while its overlay is closed; the game switches it
        /// (kCaffeineEvtEnableAutoReaction, kCaffeineEvtDisableAutoReaction).
        /// </summary>
        public static bool AutoReaction { get; set; } = true;

        public static void StartProcessingReactions()
        {
            if (_reactions != null) return;
            _reactions = new RealtimeClient<Reaction>("Reactions", AppConfig.SharedInstance.URLForKey("RealtimeReactions"));
            _reactions.MessageReceived += _Post;
            _reactions.Start();
        }

        public static void StopProcessingReactions()
        {
            _reactions?.Stop();
            _reactions = null;
            lock (_deferred)
            {
                _deferred.Clear();
                _hiddenMessages = 0;
            }
        }

        /// <summary>
        /// Shows message in the overlay of game when game is in the broadcast: at once while the
        /// overlay is open, as a pop-up while it is closed and AutoReaction is on, otherwise it is
        /// counted as hidden. With no message (the overlay was toggled) an open overlay is redrawn,
        /// with the count of the messages hidden meanwhile.
        /// </summary>
        public static void ShowInGame(InjectedGame game, IOverlayMessage message)
        {
            if (game == null || game != BroadcastManager.Broadcast.CapturedGame) return;
            bool open = game.ShouldUpdateOverlay();
            if (!open && (message == null || !AutoReaction))
            {
                if (message != null) _hiddenMessages++;
                return;
            }
            InstructionOverlayWindow.ReactionOverlay(game, message, open ? _hiddenMessages : 0, open);
            if (open) _hiddenMessages = 0;
        }

        public static void PostSimpleMessage(string message)
        {
            _Post(new NoticeMessage(message, false));
        }

        public static void PostErrorMessage(string message)
        {
            _Post(new NoticeMessage(message, true));
        }

        public static void Defer(TimeSpan delay)
        {
            lock (_deferred)
            {
                _deferredUntil = DateTime.Now + delay;
            }
            ThreadUtilities.Defer(delay, _DeliverDeferred);
        }

        private static void _Post(IOverlayMessage message)
        {
            lock (_deferred)
            {
                if (DateTime.Now < _deferredUntil)
                {
                    _deferred.Enqueue(message);
                    return;
                }
            }
            _Deliver(message);
        }

        private static void _DeliverDeferred()
        {
            var messages = new List<IOverlayMessage>();
            lock (_deferred)
            {
                if (DateTime.Now < _deferredUntil) return; // a later Defer delivers them
                messages.AddRange(_deferred);
                _deferred.Clear();
            }
            messages.ForEach(_Deliver);
        }

        private static void _Deliver(IOverlayMessage message)
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                MessageReceived?.Invoke(message);
                ShowInGame(BroadcastManager.Broadcast.CapturedGame, message);
            }));
        }

        /// <summary>
        /// A line from the app itself rather than a viewer.
        /// </summary>
        private class NoticeMessage : IOverlayMessage
        {
            private readonly string _text;
            private readonly bool _isError;

            public NoticeMessage(string text, bool isError)
            {
                _text = text;
                _isError = isError;
            }

            public UserControl BuildOverlayControl()
            {
                return _isError ? new ErrorMessagePanel(_text) : new SimpleMessagePanel(_text);
            }

            public ObrerexReaction BuildObrerexControl()
            {
                var control = new ObrerexReaction();
                control.Message.Text = _text;
                control.Username.Visibility = Visibility.Collapsed;
                return control;
            }
        }
    }
}
