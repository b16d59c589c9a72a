/*
 * Holds auto-reset events whose names include a process id and, once MonitorEvents is called,
 * waits for them on a spawned thread, calling Triggered on the handle that is signalled. The wait
 * copies the list at its start, so handles registered later are not waited on by that wait. Its
 * cancellation source is linked to the application token and is cancelled by Stop.
 */
using System.Collections.Generic;
using System.Threading;
namespace caffeine
{
    class EventManager
    {
        internal int PID { get; private set; }
        private List<CaffeineEventWaitHandle> _members = new List<CaffeineEventWaitHandle>();

        CancellationTokenSource _cts;
        internal EventManager(int pid)
        {
            PID = pid;
            _cts = CancellationTokenSource.CreateLinkedTokenSource(App.CurrentApp.ApplicationCancellationToken);
        }

        /// <summary>
        /// For name "Foo" and PID 1234, this gives Local\Foo_1234; the Local prefix places the
        /// event in the session namespace.
        /// </summary>
        internal string ProcessSpecificEventName(string name) {
            return string.Format("Local\\{0}_{1}", name, PID);
        }

        internal void RegisterEventWaitHandle(CaffeineEventWaitHandle handle) {
            _members.Add(handle);
        }

        internal CaffeineEventWaitHandle RegisterEventWaitHandleNamed(CaffeineStringConstant c)
        {
            CaffeineEventWaitHandle e = new CaffeineEventWaitHandle(ProcessSpecificEventName((string)c));

            RegisterEventWaitHandle(e);
            return e;
        }

        internal void MonitorEvents()
        {
            ThreadUtilities.SpawnThread(this._WaitForEvent, _cts.Token);
        }

        ~EventManager()
        {
            _cts.Dispose();
            if (_members != null)
            {
                _members.ForEach(m => m.Dispose());
            }
        }

        internal void Stop()
        {
            _cts.Cancel();
        }

        /// <summary>
        /// Each call waits for one signal; WaitAny returns the index of the signalled handle, and
        /// an interrupt returns without triggering anything.
        /// </summary>
        private void _WaitForEvent(ref bool notUsedHerein)
        {
            CaffeineEventWaitHandle[] local = _members.ToArray();
            int index = 0;
            try
            {
                index = WaitHandle.WaitAny(local);
            }
            catch (ThreadInterruptedException)
            {
                return;
            }
            local[index].Triggered();
        }


    }// Class
}// namespace
