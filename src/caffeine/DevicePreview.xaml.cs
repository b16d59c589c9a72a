/*
 * Shows a live camera preview and, optionally, a microphone level for the active capture devices.
 * Native sink callbacks copy each sample into a reusable buffer, turn it into a bitmap or a peak
 * volume, and store only the newest value in a SinkManager. A 60 Hz timer on the UI dispatcher
 * takes those values, updates the image and MicVolume, hides the image and retries device
 * activation after two seconds without frames, and resizes the control to the owner window. Loaded
 * and Unloaded attach and detach the static activation events and the timer, and the activation
 * and shutdown handlers keep the camera, microphone and sink IDs in step.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;

namespace caffeine
{
    public partial class DevicePreview : UserControl
    {
        #region NoGCBuffer and SinkManager helpers
        /// <summary>
        /// Reusable array that native sample data is copied into; it only grows, so after the first
        /// large sample the callbacks stop allocating.
        /// </summary>
        private class NoGCBuffer<T> where T : struct
        {
            private T[] value;
            private int length;
            private int elementSize;

            /// <summary>
            /// May be longer than the data from the last fill; only the first Length elements are
            /// valid.
            /// </summary>
            public T[] Value { get { return value; } }
            public int Length { get { return length; } }

            public NoGCBuffer()
            {
                value = new T[0];
                elementSize = Marshal.SizeOf<T>();
            }

            public void FillWith(IntPtr data, int dataLength)
            {
                // The byte count becomes an element count; for floats, 1024 bytes give 256
                // elements.
                var elementCount = dataLength / elementSize;
                if (value.Length < elementCount)
                {
                    value = new T[elementCount];
                }
                // Pinning keeps the array at a fixed address while raw memory is copied into it,
                // and the finally block always releases the pin.
                var myValue = GCHandle.Alloc(value, GCHandleType.Pinned);
                try
                {
                    MoveMemory(myValue.AddrOfPinnedObject(), data, dataLength);
                }
                finally
                {
                    myValue.Free();
                }
                length = elementCount;
            }
        }

        /// <summary>
        /// Single-slot mailbox: the writer overwrites the newest value and bumps a counter, and the
        /// reader gets each value at most once.
        /// </summary>
        private class SinkManager<T>
        {
            private long lastRead;
            private long lastWritten;
            private T data;

            public SinkManager()
            {
                lastRead = 0;
                lastWritten = 0;
                data = default(T);
            }

            public void WriteNew(T newData)
            {
                data = newData;
                ++lastWritten;
            }

            /// <summary>
            /// Returns the value only if a write happened since the last read, otherwise default
            /// (null for the image and for float?). For example, after two writes between reads,
            /// only the second value is returned, and the next call returns default until a new
            /// write arrives.
            /// </summary>
            public T GetNew()
            {
                var latest = lastWritten;
                if (lastRead == latest)
                {
                    return default(T);
                }
                lastRead = latest;
                return data;
            }
        }
        #endregion //NoGCBuffer and SinkManager helpers

        /// <summary>
        /// The Win32 memory copy used by NoGCBuffer.FillWith to move native sample bytes into the
        /// pinned array.
        /// </summary>
        [DllImport("Kernel32.dll", EntryPoint = "RtlMoveMemory")]
        internal static extern void MoveMemory(IntPtr dest, IntPtr src, int size);

        /// <summary>
        /// The three dependency properties below default to false, 0.0f and 1.0, which match their
        /// DefaultValue attributes.
        /// </summary>
        private static DependencyProperty ShowMicPreviewProperty = DependencyProperty.Register("ShowMicPreview", typeof(bool), typeof(DevicePreview), new PropertyMetadata(false, (sender, property) =>
            {
                (sender as DevicePreview).ShowMicPreview = (bool)property.NewValue;
            }));

        private static DependencyProperty MicVolumeProperty = DependencyProperty.Register("MicVolume", typeof(float), typeof(DevicePreview), new PropertyMetadata(0.0f, (sender, property) =>
        {
            (sender as DevicePreview).MicVolume = (float)property.NewValue;
        }));

        private static DependencyProperty ResizeRatioProperty = DependencyProperty.Register("ResizeRatio", typeof(double), typeof(DevicePreview), new PropertyMetadata(1.0, (sender, property) =>
        {
            (sender as DevicePreview).ResizeRatio = (double)property.NewValue;
        }));


        [System.ComponentModel.DefaultValue(false)]
        public bool ShowMicPreview
        {
            get
            {
                return (bool)GetValue(ShowMicPreviewProperty);
            }
            set
            {
                SetValue(ShowMicPreviewProperty, value);
            }
        }
        [System.ComponentModel.DefaultValue(0.0f)]
        public float MicVolume
        {
            get
            {
                return (float)GetValue(MicVolumeProperty);
            }
            set
            {
                SetValue(MicVolumeProperty, value);
            }
        }

        [System.ComponentModel.DefaultValue(1.0)]
        public double ResizeRatio
        {
            get
            {
                return (double)GetValue(ResizeRatioProperty);
            }
            set
            {
                SetValue(ResizeRatioProperty, value);
            }
        }

        /// <summary>
        /// The devices currently feeding this preview; each is null while its sink is not attached.
        /// </summary>
        private Camera camera;
        private Microphone mic;

        /// <summary>
        /// Delegates are stored in fields so that the same instance is added to and removed from
        /// events, and so that the sink delegates given to native code stay referenced for the life
        /// of the control.
        /// </summary>
        private Camera.CameraEventDelegate cameraActivatedHandler;
        private Camera.CameraEventDelegate cameraWillShutdownHandler;
        private Microphone.MicrophoneEventDelegate micActivatedHandler;
        private Microphone.MicrophoneEventDelegate micWillShutdownHandler;
        private BroadcastDll.BroadcastVideoSink broadcastVideoSink;
        private BroadcastDll.BroadcastAudioSink broadcastAudioSink;
        /// <summary>
        /// IDs returned when the sinks were added, needed to remove them; reset to 0 when detached.
        /// </summary>
        private uint videoSinkID;
        private uint audioSinkID;
        private NoGCBuffer<byte> videoSinkBuffer;
        private NoGCBuffer<float> audioFloatSinkBuffer;
        /// <summary>
        /// Handoff points between the sink callbacks and the render tick.
        /// </summary>
        private SinkManager<ImageSource> videoSink;
        private SinkManager<float?> audioSink;

        /// <summary>
        /// Holds the time of the last frame shown, the time of the last microphone reading, and the
        /// earliest time the next reactivation may run.
        /// </summary>
        private DispatcherTimer renderTimer;
        private EventHandler renderHandler;
        private DateTime lastFrameTime;
        private DateTime lastMicTime;

        private Window ownerWindow;

        private DateTime nextTryAV;


        public DevicePreview()
        {
            InitializeComponent();
            DataContext = this;

            cameraActivatedHandler = Camera_CameraDidActivate;
            cameraWillShutdownHandler = Camera_CameraWillShutdown;
            micActivatedHandler = Microphone_MicrophoneDidActivate;
            micWillShutdownHandler = Microphone_MicrophoneWillShutdown;
            broadcastVideoSink = BroadcastDll_BroadcastVideoSink;
            broadcastAudioSink = BroadcastDll_BroadcastAudioSink;
            videoSinkID = 0;
            audioSinkID = 0;
            renderHandler = RenderTimer_Tick;
            videoSinkBuffer = new NoGCBuffer<byte>();
            audioFloatSinkBuffer = new NoGCBuffer<float>();
            videoSink = new SinkManager<ImageSource>();
            audioSink = new SinkManager<float?>();
            // Ticks on the application dispatcher, so the tick handler can touch UI elements; the
            // interval is 1000/60, about 16.7 ms.
            renderTimer = new DispatcherTimer(DispatcherPriority.Normal, Application.Current.Dispatcher);
            renderTimer.Interval = TimeSpan.FromMilliseconds(1000.0 / 60.0);
            // Starting at tick zero makes the first tick without a frame already count as more
            // than two seconds stale, and the first tick read the microphone at once.
            lastFrameTime = new DateTime(0, DateTimeKind.Utc);
            lastMicTime = new DateTime(0, DateTimeKind.Utc);
            // DateTime.MinValue lets the first reactivation attempt run immediately.
            nextTryAV = new DateTime(DateTime.MinValue.Ticks, DateTimeKind.Utc);

            // Starts in the no-frame state, showing either the no-camera text or the error text.
            HidePreviewImage();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // We do not dispose of audiovisual devices anymore, so for
            // now we must re-open and start capture

            TryAudioVisualReactivation();

            // The microphone event is attached only when the mic preview is on; Unloaded checks
            // the same flag to detach it.
            Camera.CameraDidActivate += cameraActivatedHandler;
            if (ShowMicPreview)
            {
                Microphone.MicrophoneDidActivate += micActivatedHandler;
            }

            // The top of the visual tree is used as the window whose size ApplyScale follows.
            ownerWindow = GetParentWindow() as Window;

            renderTimer.Tick += renderHandler;
            renderTimer.Start();
        }

        /// <summary>
        /// Walks VisualTreeHelper parents until none is left and returns that root, which is this
        /// control itself if it has no parent.
        /// </summary>
        private DependencyObject GetParentWindow()
        {
            var parent = (DependencyObject)this;

            while (true)
            {
                var result = VisualTreeHelper.GetParent(parent);

                if (result == null)
                    return parent;

                parent = result;
            }
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            // release devices because we are going to disappear
            AudioVisualDevices.DeactivateCaptureDevices(this);

            // Now cancel out everything else
            renderTimer.Stop();
            renderTimer.Tick -= renderHandler;

            // Detaches the video sink before unsubscribing, so no more frames are delivered to a
            // control that has been unloaded.
            OnCameraWillShutdown();
            Camera.CameraDidActivate -= cameraActivatedHandler;

            if (ShowMicPreview)
            {
                OnMicrophoneWillShutdown();
                Microphone.MicrophoneDidActivate -= micActivatedHandler;
            }
        }

        /// <summary>
        /// Any previous camera is detached first. This way a second call, such as the direct call
        /// from TryAudioVisualReactivation after the event has already fired for the same camera,
        /// does not add a second sink.
        /// </summary>
        private void Camera_CameraDidActivate(Camera camera)
        {
            OnCameraWillShutdown();

            // Record the camera activation.
            this.camera = camera;
            this.camera.CameraWillShutdown += cameraWillShutdownHandler;

            // Begin pulling video samples from it.
            videoSinkID = this.camera.AddWPFSink(broadcastVideoSink);
        }

        private void Camera_CameraWillShutdown(Camera camera)
        {
            OnCameraWillShutdown();
        }

        /// <summary>
        /// Does nothing when no camera is attached, so it can be called repeatedly. Camera.Shutdown
        /// raises CameraWillShutdown before it releases the native handle, so the sink is removed
        /// while the handle is still valid.
        /// </summary>
        private void OnCameraWillShutdown()
        {
            // Stop pulling video samples from it.
            if (camera != null)
            {
                camera.RemoveSink(videoSinkID);
                videoSinkID = 0;

                // Forget the camera.
                camera.CameraWillShutdown -= cameraWillShutdownHandler;
                camera = null;
            }
        }

        /// <summary>
        /// Follows the same pattern as the camera handler: detach the old microphone, subscribe to
        /// shutdown, then add the audio sink and keep its ID.
        /// </summary>
        private void Microphone_MicrophoneDidActivate(Microphone microphone)
        {
            OnMicrophoneWillShutdown();

            // Record the microphone activation.
            mic = microphone;
            mic.MicrophoneWillShutdown += micWillShutdownHandler;

            // Begin pulling audio samples from it.
            audioSinkID = mic.AddSink(broadcastAudioSink);
        }

        private void Microphone_MicrophoneWillShutdown(Microphone microphone)
        {
            OnMicrophoneWillShutdown();
        }

        /// <summary>
        /// Does nothing when no microphone is attached, so it is safe to repeat.
        /// </summary>
        private void OnMicrophoneWillShutdown()
        {
            // dont pull audio samples from it
            if (mic != null)
            {
                mic.RemoveSink(audioSinkID);
                audioSinkID = 0;

                mic.MicrophoneWillShutdown -= micWillShutdownHandler;
                mic = null;
            }
        }

        /// <summary>
        /// Copies byteCount bytes into the reusable buffer, builds a bitmap from the width, height
        /// and format, and posts it as the newest frame; older unread frames are dropped.
        /// </summary>
        private void BroadcastDll_BroadcastVideoSink(IntPtr data, uint byteCount, uint format, uint width, uint height, ulong timestamp, IntPtr context)
        {
            videoSinkBuffer.FillWith(data, (int)byteCount);
            var frame = ImageUtilities.CreateBitmapSource(videoSinkBuffer.Value, videoSinkBuffer.Length, (int)width, (int)height, (CaffeineVideoFormat)format);

            videoSink.WriteNew(frame);
        }

        private void BroadcastDll_BroadcastAudioSink(IntPtr data, uint byteCount, uint format, uint channels, uint channelMask, uint blockAlignment, uint samplesPerSecond, uint bitsPerSample, ulong timestamp, IntPtr context)
        {
            var cFormat = (CaffeineAudioFormat)format;
            // Only float samples produce a level; other formats are logged and write nothing, so
            // MicVolume reads 0 at the next check.
            if (cFormat == CaffeineAudioFormat.VideoAudio_FLOAT)
            {
                audioFloatSinkBuffer.FillWith(data, (int)byteCount);

                float volume = 0;
                // Peak absolute sample. The loop stops once the peak reaches 1.0 because the
                // result is clamped there; for example, samples -0.3, 0.7, -1.4 stop at 1.4, which
                // is clamped to 1.0.
                for (int i = 0; i < audioFloatSinkBuffer.Length; ++i)
                {
                    volume = Math.Max(volume, Math.Abs(audioFloatSinkBuffer.Value[i]));
                    if (volume >= 1.0f)
                    {
                        break;
                    }
                }
                volume = Math.Min(volume, 1.0f);

                audioSink.WriteNew(volume);
            }
            else if (cFormat == CaffeineAudioFormat.VideoAudio_PCM)
            {
                Log.Error("Audio preview: Skipping PCM");
            }
            else
            {
                Log.Error("Audio preview: Format unsupported");
            }
        }

        private void RenderTimer_Tick(object sender, EventArgs e)
        {
            var now = DateTime.UtcNow;

            var frame = videoSink.GetNew();
            // Null only means no new frame since the last tick; the preview is hidden and
            // reactivation attempted only after two seconds without any frame, and
            // TryAudioVisualReactivation itself runs at most every five seconds.
            if (frame == null)
            {
                if ((now - lastFrameTime).TotalSeconds >= 2.0)
                {
                    HidePreviewImage();

                    TryAudioVisualReactivation();
                }
            }
            else
            {
                previewImage.Source = frame;
                lastFrameTime = now;
                ShowPreviewImage();
            }

            // The level is sampled every 80 ms rather than every tick; if no new level arrived in
            // that window, MicVolume drops to 0.
            if ((now - lastMicTime).TotalMilliseconds >= 80.0)
            {
                lastMicTime = now;
                var micVolume = audioSink.GetNew();
                MicVolume = micVolume ?? 0;
            }

            ApplyScale();
        }

        /// <summary>
        /// Throttled by nextTryAV. Once allowed, it releases and re-activates the capture devices,
        /// then syncs the camera and microphone fields directly from AudioVisualDevices instead of
        /// waiting for the activation events.
        /// </summary>
        private void TryAudioVisualReactivation()
        {
            // If we were unable to do anything with the cameras or microphones, then wait 5 seconds and retry.
            // The active cam/mic may have been unplugged and plugged back in, or the set of available
            // cams/mics may have changed so that the selected ones are not available any more.
            // Either way, retry activating every 5 seconds for so long as the app is open.
            var now = DateTime.UtcNow;
            if (now > nextTryAV)
            {
                nextTryAV = now.AddSeconds(5.0);

                //we need to deactivate the capture devices first
                AudioVisualDevices.DeactivateCaptureDevices(this);

                // disable -> enable -> list -> activate should get things into a consistent state
                AudioVisualDevices.ActivateCaptureDevices(this, false);

                if (AudioVisualDevices.ActiveCamera == null)
                {
                    OnCameraWillShutdown();
                }
                else
                {
                    Camera_CameraDidActivate(AudioVisualDevices.ActiveCamera);
                }

                if (AudioVisualDevices.ActiveMicrophone == null)
                {
                    OnMicrophoneWillShutdown();
                }
                else
                {
                    Microphone_MicrophoneDidActivate(AudioVisualDevices.ActiveMicrophone);
                }
            }
        }

        /// <summary>
        /// Available size is the window's actual size (or its Width or Height if the actual value
        /// is NaN or infinite) minus the window minimum, times ResizeRatio. The smaller positive
        /// value is added to this control's own MinWidth and MinHeight. For example, a window of
        /// 800×600 with minimums of 400×300 and a ratio of 0.5 gives 200 and 150, so 150 is used
        /// for both.
        /// </summary>
        private void ApplyScale()
        {
            var minWidth = GetDoubleValueOrDefault(ownerWindow.MinWidth, 0);
            var actualOrDesiredWindowWidth = GetDoubleValueOrDefault(ownerWindow.ActualWidth, GetDoubleValueOrDefault(ownerWindow.Width, 0));
            var actualWindowWidth = actualOrDesiredWindowWidth - minWidth;
            var minWidthOffset = GetDoubleValueOrDefault(MinWidth, 0);
            var scaledWidth = actualWindowWidth * ResizeRatio;

            var minHeight = GetDoubleValueOrDefault(ownerWindow.MinHeight, 0);
            var actualOrDesiredWindowHeight = GetDoubleValueOrDefault(ownerWindow.ActualHeight, GetDoubleValueOrDefault(ownerWindow.Height, 0));
            var actualWindowHeight = actualOrDesiredWindowHeight - minHeight;
            var minHeightOffset = GetDoubleValueOrDefault(MinHeight, 0);
            var scaledHeight = actualWindowHeight * ResizeRatio;

            // Apply width to max if scale width is less than scaled height
            if (scaledWidth > 0 && scaledWidth < scaledHeight)
            {                
                Width =  minWidthOffset + scaledWidth;
                Height =  minHeightOffset + scaledWidth;
            }

            // Apply height to max if scale height is less than scaled widht
            if (scaledHeight > 0 && scaledHeight < scaledWidth)
            {
                Width = minWidthOffset + scaledHeight;
                Height = minHeightOffset + scaledHeight;
            }
           
        }

        /// <summary>
        /// Replaces NaN (such as an auto Width) and infinite values with the default; zero and
        /// negative values pass through unchanged.
        /// </summary>
        private double GetDoubleValueOrDefault(double value, double defaultValue)
        {
            if (double.IsNaN(value))
            {
                return defaultValue;
            }

            else if (double.IsInfinity(value))
            {
                return defaultValue;
            }
            return value;
        }

        private void HidePreviewImage()
        {
            previewImage.Source = null;
            // With no camera selected, the preview shows the no-camera text; otherwise a camera is
            // selected but delivers no frames, so the error text is shown and the shared in-use
            // flag is set.
            if (AudioVisualDevices.IsNoCameraSelected)
            {
                CameraAlreadyInUseByOtherApps.Instance.IsCameraInUse = false;
                txtNoCameraSelected.Visibility = Visibility.Visible;
                txtPreviewError.Visibility = Visibility.Hidden;
                previewImage.Visibility = Visibility.Hidden;
            }
            else
            {
                CameraAlreadyInUseByOtherApps.Instance.IsCameraInUse = true;
                txtNoCameraSelected.Visibility = Visibility.Hidden;
                txtPreviewError.Visibility = Visibility.Visible;
                previewImage.Visibility = Visibility.Hidden;
            }
        }

        private void ShowPreviewImage()
        {
            // Frames are arriving, so the shared in-use flag is cleared.
            CameraAlreadyInUseByOtherApps.Instance.IsCameraInUse = false;
            txtNoCameraSelected.Visibility = Visibility.Hidden;
            txtPreviewError.Visibility = Visibility.Hidden;
            previewImage.Visibility = Visibility.Visible;
        }
    }
}
