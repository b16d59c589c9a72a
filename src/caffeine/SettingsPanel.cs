using System;
using System.Windows;
using System.Windows.Controls;

namespace caffeine
{
    /// <summary>
    /// The settings tab: the camera and microphone to broadcast with, kept in Settings, and
    /// sign-out.
    /// </summary>
    public class SettingsPanel : UserControl
    {
        public event EventHandler SignOut;

        private readonly ComboBox _cameras = new ComboBox { Margin = new Thickness(8) };
        private readonly ComboBox _microphones = new ComboBox { Margin = new Thickness(8) };

        public SettingsPanel()
        {
            var signOut = new Button { Content = "Sign Out", Margin = new Thickness(8) };
            signOut.Click += (s, e) => SignOut?.Invoke(this, EventArgs.Empty);
            var panel = new StackPanel();
            panel.Children.Add(new TextBlock { Text = "Camera", Margin = new Thickness(8, 8, 8, 0) });
            panel.Children.Add(_cameras);
            panel.Children.Add(new TextBlock { Text = "Microphone", Margin = new Thickness(8, 8, 8, 0) });
            panel.Children.Add(_microphones);
            panel.Children.Add(signOut);
            Content = panel;

            // The main window reuses this panel, so it follows the devices each time it is shown.
            Loaded += (s, e) =>
            {
                _ShowDevices(AudioVisualDevices.CameraNames, AudioVisualDevices.MicrophoneNames);
                // Paired with the removal on Unloaded. A panel that is shown again subscribes once
                // more, and a hidden panel is not kept alive by the static event.
                AudioVisualDevices.AudioVisualDevicesDidRefresh += _DevicesDidRefresh;
            };
            Unloaded += (s, e) => AudioVisualDevices.AudioVisualDevicesDidRefresh -= _DevicesDidRefresh;
            _cameras.SelectionChanged += (s, e) =>
            {
                // _ShowDevices sets SelectedItem, which raises this event again. Comparing against
                // the current name keeps that from saving a second time. A null selection, for
                // example while the items are being replaced, fails the string test and is
                // skipped.
                if (_cameras.SelectedItem is string name && name != AudioVisualDevices.SelectedCameraName)
                {
                    AudioVisualDevices.SelectedCameraName = name;
                    // The "no camera" entry is saved as an empty string, never under its display
                    // name.
                    Properties.Settings.Default.CameraName = name == AudioVisualDevices.NoCameraSelected ? string.Empty : name;
                    Properties.Settings.Default.Save();
                }
            };
            _microphones.SelectionChanged += (s, e) =>
            {
                if (_microphones.SelectedItem is string name && name != AudioVisualDevices.SelectedMicrophoneName)
                {
                    AudioVisualDevices.SelectedMicrophoneName = name;
                    Properties.Settings.Default.MicrophoneName = name == AudioVisualDevices.NoMicrophoneSelected ? string.Empty : name;
                    Properties.Settings.Default.Save();
                }
            };
        }

        private void _DevicesDidRefresh(System.Collections.Generic.List<string> cameraNames, System.Collections.Generic.List<string> microphoneNames)
        {
            // WPF controls may only be changed on their dispatcher thread, and this handler can
            // run on any thread. BeginInvoke queues the update without blocking the caller.
            Dispatcher.BeginInvoke(new Action(() => _ShowDevices(cameraNames, microphoneNames)));
        }

        private void _ShowDevices(System.Collections.Generic.List<string> cameraNames, System.Collections.Generic.List<string> microphoneNames)
        {
            // Items must be set before the selection so the selected name can be found among them.
            _cameras.ItemsSource = cameraNames;
            _cameras.SelectedItem = AudioVisualDevices.SelectedCameraName;
            _microphones.ItemsSource = microphoneNames;
            _microphones.SelectedItem = AudioVisualDevices.SelectedMicrophoneName;
        }
    }
}
