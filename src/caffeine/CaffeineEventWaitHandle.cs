/*
 * An auto-reset OS event, optionally named, whose Triggered method queues Handler onto the WPF
 * dispatcher without waiting, so subscribers run on the UI thread.
 */
using System;
using System.Threading;
using System.Windows;

namespace caffeine {
    public class CaffeineEventWaitHandle : EventWaitHandle {

        public event EventHandler Handler;

        public CaffeineEventWaitHandle() : base(false, EventResetMode.AutoReset) { }
        public CaffeineEventWaitHandle(string name) : base(false, EventResetMode.AutoReset, name) { }
        public void Triggered()
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            { Handler?.Invoke(this, EventArgs.Empty); }));
        }
    }// Class
}// namespace
