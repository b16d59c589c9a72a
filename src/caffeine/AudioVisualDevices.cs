using caffeine.Properties;
using System.Collections.Generic;
using System.Linq;
using System;

namespace caffeine {

    /// <summary>
    /// Static registry that keeps the capture devices on while any caller needs them. Each
    /// activator object holds them on until it deactivates, and the devices shut down only when the
    /// list is empty.
    /// </summary>
    class AudioVisualDevices {

        /// <summary>
        /// Holds one entry per ActivateCaptureDevices call. List.Remove drops only one entry, so a
        /// caller added twice has to deactivate twice.
        /// </summary>
        private static List<object> _activators = new List<object>();
        public static readonly string NoCameraSelected = Resources.NoCamera;
        public static readonly string NoMicrophoneSelected = Resources.NoMic;
        public static readonly Resolution LowResolution = new Resolution { Width = 640, Height = 360 };
        public static readonly Resolution HighResolution = new Resolution { Width = 1280, Height = 720 };
        public static bool IsNoCameraSelected {
            // A null or empty name, or the localized "no camera" entry, counts as no camera. The
            // getter never returns null because it falls back to NoCameraSelected.
            get { return string.IsNullOrEmpty(SelectedCameraName) || string.Equals(NoCameraSelected, SelectedCameraName); }
        }
        private static Resolution _resolution = LowResolution;
        public static Resolution DesiredResolution {
            get { return _resolution; }
            set {
                _resolution = value;
                // Changing the resolution restarts the camera at the new size, but only while at
                // least one activator is registered.
                ActivateCamera();
            }
        }

        /* Microphone */
        private static object _activationLock = new object();
        private static bool foundSelectedMic = false;
        public static bool IsSelectedMicValid() {
            // The selected mic is valid only if it is not the placeholder, not marked as missing,
            // and was seen in the last device scan. The last check depends on foundSelectedMic,
            // which RefreshDevices resets.
            return !(SelectedMicrophoneName.Equals(NoMicrophoneSelected) || SelectedMicrophoneName.StartsWith(Resources.DeviceNotFound)) && foundSelectedMic;
        }
        public delegate void DeviceRefresh(List<string> cameraNames, List<string> microphoneNames);
        public static event DeviceRefresh AudioVisualDevicesWillRefresh;
        public static event DeviceRefresh AudioVisualDevicesDidRefresh;

        /// <summary>
        /// The forceResolution flag is not read here. The camera is reconciled on every call, but
        /// the microphone is only started when none is active.
        /// </summary>
        public static void ActivateCaptureDevices(object caller, bool forceResolution = false) {
            lock (_activationLock) {
                _activators.Add(caller);
                ActivateCamera();
                if (ActiveMicrophone == null) {
                    ActivateMicrophone();
                }
            }
        }

        static void ActivateCamera() {
            lock (_activationLock) {
                if (_activators.Count > 0) {
                    // A running camera is torn down if its name or size no longer matches the
                    // selection. The next block then reopens it with the current settings.
                    if (ActiveCamera != null && (ActiveCamera.Name != SelectedCameraName || (ActiveCamera.Width != DesiredResolution.Width || ActiveCamera.Height != DesiredResolution.Height))) {
                        DeactivateCamera();
                    }
                    if (ActiveCamera == null) {
                        ActiveCamera = Camera.Activate(SelectedCameraName, DesiredResolution.Width, DesiredResolution.Height);
                    }
                }
            }
        }

        static void ActivateMicrophone() {
            lock (_activationLock) {
                if (_activators.Count > 0) {
                    // Only a change of name restarts the microphone, because it has no resolution
                    // to compare.
                    if (ActiveMicrophone != null && ActiveMicrophone.Name != SelectedMicrophoneName) {
                        DeactivateMicrophone();
                    }
                    if (ActiveMicrophone == null) {
                        ActiveMicrophone = Microphone.Activate(SelectedMicrophoneName);
                    }
                }
            }
        }

        public static void DeactivateCaptureDevices(object caller) {
            lock (_activationLock) {
                // If caller was never registered, nothing is removed, but the devices still shut
                // down when the list is empty.
                if (_activators.Contains(caller)) {
                    _activators.Remove(caller);
                }
                if (_activators.Count == 0) {
                    DeactivateCamera();
                    DeactivateMicrophone();
                }
            }
        }

        static void DeactivateCamera() {
            lock (_activationLock) {
                if (ActiveCamera != null) {
                    ActiveCamera.Shutdown();
                    ActiveCamera = null;
                }
            }
        }

        static void DeactivateMicrophone() {
            lock (_activationLock) {
                if (ActiveMicrophone != null) {
                    ActiveMicrophone.Shutdown();
                    ActiveMicrophone = null;
                }
            }
        }

        static string _selectedCameraName;
        public static string SelectedCameraName {
            get { return (_selectedCameraName == null) ? NoCameraSelected : _selectedCameraName; }
            set {
                _selectedCameraName = value;
                ActivateCamera();
            }
        }

        static string _selectedMicrophoneName;
        public static string SelectedMicrophoneName {
            get { return (_selectedMicrophoneName == null) ? NoMicrophoneSelected : _selectedMicrophoneName; }
            set {
                _selectedMicrophoneName = value;
                // This is set from the name alone. RefreshDevices later overwrites it depending on
                // whether the device is present. Throws if value is null.
                foundSelectedMic = !value.StartsWith(Resources.DeviceNotFound);
                ActivateMicrophone();
            }
        }
        public static List<string> CameraNames { get; private set; }
        public static List<string> MicrophoneNames { get; private set; }
        public static Camera ActiveCamera { get; private set; }
        public static Microphone ActiveMicrophone { get; private set; }

        public static void Initialize() {
            // Runs only once for the app's lifetime. Saved names are restored before the first
            // scan so that scan can mark the saved mic as found.
            if (!_Once.ShouldCall) return;
            SelectedCameraName = string.IsNullOrWhiteSpace(Settings.Default.CameraName) ? NoCameraSelected : Settings.Default.CameraName;
            SelectedMicrophoneName = string.IsNullOrWhiteSpace(Settings.Default.MicrophoneName) ? NoMicrophoneSelected : Settings.Default.MicrophoneName;
            RefreshDevices();
        }

        /// <summary>
        /// Shuts the devices down without taking the lock or clearing _activators. A later Activate
        /// call will reopen them.
        /// </summary>
        public static void Shutdown() {
            if (ActiveCamera != null) {
                ActiveCamera.Shutdown();
                ActiveCamera = null;
            }
            if (ActiveMicrophone != null) {
                ActiveMicrophone.Shutdown();
                ActiveMicrophone = null;
            }
        }

        /// <summary>
        /// Runs under the lock so that rescanning and reconciling happen as one step. A device that
        /// disappeared is stopped, and a selected device that reappeared is started if activators
        /// remain.
        /// </summary>
        public static void DevicesChanged() {
            lock (_activationLock) {
                RefreshDevices();

                // refresh active video device
                if (ActiveCamera != null) {
                    if (!CameraNames.Contains(ActiveCamera.Name)) {
                        DeactivateCamera();
                    }
                } else {
                    if (CameraNames.Contains(SelectedCameraName)) {
                        ActivateCamera();
                    }
                }

                // refresh active audio device
                if (ActiveMicrophone != null) {
                    if (!MicrophoneNames.Contains(ActiveMicrophone.Name)) {
                        DeactivateMicrophone();
                    }
                } else {
                    if (MicrophoneNames.Contains(SelectedMicrophoneName)) {
                        ActivateMicrophone();
                    }
                }
            }
        }

        public static void RefreshDevices() {
            // Listeners get the old lists, which are null before the first refresh.
            AudioVisualDevicesWillRefresh?.Invoke(CameraNames, MicrophoneNames);

            // refresh video devices
            List<string> uniqueCameras = new List<string>();
            // The placeholder entry is always first, so the lists are never empty and selecting
            // "none" matches an entry.
            uniqueCameras.Add(NoCameraSelected);
            uint videoCount = 0;
            var videoDevicesInfo = BroadcastDll.BroadcastVideoCaptureDeviceNames(ref videoCount);
            for (uint i = 0; i < videoCount; i++) {
                var videoDeviceName = BroadcastDll.BroadcastCaptureDeviceNameAtIndex(videoDevicesInfo, i);
                uniqueCameras.Add(videoDeviceName);
            }
            // The native name buffer has to be freed after the names are read. The names are read
            // out before this call.
            BroadcastDll.BroadcastFreeDeviceNames(videoDevicesInfo);

            // refresh audio devices
            List<string> uniqueMockups = new List<string>();
            uniqueMockups.Add(NoMicrophoneSelected);
            uint audioCount = 0;
            var audioDevicesInfo = BroadcastDll.BroadcastAudioCaptureDeviceNames(ref audioCount);
            foundSelectedMic = false;
            for (uint i = 0; i < audioCount; i++) {
                var audioDeviceName = BroadcastDll.BroadcastCaptureDeviceNameAtIndex(audioDevicesInfo, i);
                // This compares against the selected mic, so the found flag reflects the current
                // selection after every scan.
                if (audioDeviceName == SelectedMicrophoneName) {
                    foundSelectedMic = true;
                }
                uniqueMockups.Add(audioDeviceName);
            }
            BroadcastDll.BroadcastFreeDeviceNames(audioDevicesInfo);

            // The public lists are replaced as a whole rather than edited, so a list someone
            // already holds is never changed underneath them.
            CameraNames = uniqueCameras;
            MicrophoneNames = uniqueMockups;
            AudioVisualDevicesDidRefresh?.Invoke(CameraNames, MicrophoneNames);
        }

        public static Once _Once = new Once();
    }
}
