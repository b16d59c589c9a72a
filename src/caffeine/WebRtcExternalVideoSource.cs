using System;

namespace caffeine
{
    /// <summary>
    /// Owns one native external video source. It is freed exactly once, by Dispose or, failing
    /// that, by the finalizer.
    /// </summary>
    public class WebRtcExternalVideoSource : IDisposable
    {
        private IntPtr _externalVideoSource;

        public IntPtr getInternalPtr()
        {
            // Returns IntPtr.Zero after disposal.
            return _externalVideoSource;
        }

        #region IDisposable Support
        private bool disposedValue = false;

        public WebRtcExternalVideoSource()
        {
            _externalVideoSource = WebRtcDll.WebrtcExternalVideoSourceCreate();
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                // Runs for both Dispose and the finalizer, because the handle is unmanaged.
                WebRtcDll.WebrtcExternalVideoSourceFree(_externalVideoSource);
                _externalVideoSource = IntPtr.Zero;

                disposedValue = true;
            }
        }

        ~WebRtcExternalVideoSource()
        {
            // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
            Dispose(false);
        }

        // This code added to correctly implement the disposable pattern.
        public void Dispose()
        {
            // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
            Dispose(true);
        }
        #endregion
    }
}
