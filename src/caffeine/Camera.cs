using System;

namespace caffeine
{
    /// <summary>
    /// The Camera class handles all high-level vide capture operations: sinking, activating, deactivating, etc.
    /// </summary>
    public class Camera : Device
    {
        /// <summary>
        /// CameraDidActivate is static, so any subscriber stays referenced until it unsubscribes.
        /// </summary>
        public delegate void CameraEventDelegate(Camera camera);

        public event CameraEventDelegate CameraWillShutdown;
        public static event CameraEventDelegate CameraDidActivate;

        /// <summary>
        /// Activates the named video capture device at the requested resolution.
        /// </summary>
        /// <param name="cameraName">String, the name of a camera device.</param>
        /// <param name="w">UInt32 value</param>
        /// <param name="h">UInt32 value</param>
        /// <returns>The activated camera, or null if no camera is selected or activation failed.</returns>
        public static Camera Activate(string cameraName, uint w, uint h)
        {
            // Returns null without calling native code when there is no name or the no-camera
            // entry is chosen. A zero native handle also yields null, so callers must handle null.
            if (cameraName == null || cameraName == AudioVisualDevices.NoCameraSelected)
            {
                return null;
            }

            var ptr = BroadcastDll.BroadcastActivateVideoCaptureDeviceNamed(cameraName, w, h);
            if (ptr == IntPtr.Zero)
            {
                return null;
            }

            return new Camera(cameraName, ptr, w, h); 
        }

        /// <summary>
        /// A property indicating the width of the new captured video.
        /// </summary>
        public uint Width { get; private set; }

        /// <summary>
        /// A property indicating the height of the new captured video.
        /// </summary>
        public uint Height { get; private set; }

        /// <summary>
        /// CameraDidActivate is queued with BeginInvoke, so handlers run after Activate has
        /// returned and the caller holds the camera.
        /// </summary>
        private Camera(string name, IntPtr ptr, uint width, uint height) : base(name, name)
        {
            _Handle = ptr;
            Width = width;
            Height = height;
            // didActivate should be called on the main UI thread.
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() => { CameraDidActivate?.Invoke(this); }), null);
        }

        /// <summary>
        /// Shuts down the camera if camera has not been shut down successfully.
        /// </summary>
        public override void Shutdown()
        {
            // The zeroed handle makes Shutdown a no-op the second time. Handlers run before
            // deactivation so they can still remove their sinks while the handle is valid.
            if (_Handle != IntPtr.Zero)
            {
                // willShutdown should be called synchronously so that it has an opportunity to tear down the UI.
                System.Windows.Application.Current.Dispatcher.Invoke(new Action(() => { CameraWillShutdown?.Invoke(this); }), null);
                BroadcastDll.BroadcastDeactivateVideoCaptureDevice(_Handle);
                _Handle = IntPtr.Zero;
            }
        }

        /// <summary>
        /// The AddSink overloads return 0 once the camera has been shut down. RemoveSink likewise
        /// ignores calls after shutdown.
        /// </summary>
        public uint AddSink(BroadcastDll.BroadcastVideoSink sink)
        {
            return AddSink(sink, IntPtr.Zero);
        }

        public uint AddWPFSink(BroadcastDll.BroadcastVideoSink sink)
        {
            return BroadcastDll.BroadcastAddWPFSinkToVideoCaptureDevice(_Handle, sink, IntPtr.Zero);
        }

        public uint AddSink(IntPtr sink, IntPtr context)
        {
            if (_Handle == IntPtr.Zero)
            {
                return 0;
            }
            return BroadcastDll.BroadcastAddSinkToVideoCaptureDevice(_Handle, sink, context);
        }

        public uint AddSink(BroadcastDll.BroadcastVideoSink sink, IntPtr context)
        {
            if (_Handle == IntPtr.Zero)
            {
                return 0;
            }
            return BroadcastDll.BroadcastAddSinkToVideoCaptureDevice(_Handle, sink, context);
        }

        public void RemoveSink(uint sinkID)
        {
            if (_Handle == IntPtr.Zero)
            {
                return;
            }
            BroadcastDll.BroadcastRemoveSinkFromVideoCaptureDevice(_Handle, sinkID);
        }
    }
}
