/*
 * Abstract media source carrying a name, an id and a native handle; disposing it runs the
 * subclass's Shutdown once.
 */
using System;

namespace caffeine
{
    public abstract class Device : MediaSource, IDisposable
    {
        private bool disposedValue;

        public abstract void Shutdown();

        protected IntPtr _Handle { get; set; }

        public string Id { get; private set; }

        public Device(string name, string id)
        {
            Name = name;
            Id = id;
        }

        /// <summary>
        /// Shutdown runs only when disposing is true and only on the first call; later calls do
        /// nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    Shutdown();
                }
                disposedValue = true;
            }
        }

        /// <summary>
        /// Explicit implementation, so Dispose is reachable only through an IDisposable reference
        /// or a using block.
        /// </summary>
        void IDisposable.Dispose()
        {
            Dispose(true);
        }
    } // class
} // namespace
