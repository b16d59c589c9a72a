/*
 * Shows a message card with an image, a main line, a sub line and a clickable settings line, which
 * callers fill in after construction.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace caffeine
{
    /// <summary>
    /// Interaction logic for MessageOverlay.xaml
    /// </summary>
    public partial class MessageOverlay : UserControl
    {
        public delegate void SettingClicked(object sender, EventArgs args);
        /// <summary>
        /// Raised when the settings line receives a mouse down; if no handler is attached, nothing
        /// happens.
        /// </summary>
        public event SettingClicked Click;

        Brush _unfocusedColor;
        
        public MessageOverlay(ImageSource image)
        {
            InitializeComponent();
            Image.Source = image;
        }

        public MessageOverlay(Uri avatarUrl)
        {
            InitializeComponent();
            // Replaces whatever grdImage held from the markup with an avatar loaded from the given
            // address.
            grdImage.BeginInit();
            grdImage.Children.Clear();
            grdImage.Children.Add(new AvatarImage(avatarUrl));
            grdImage.EndInit();
        }

        private void SettingsText_MouseDown(object sender, MouseButtonEventArgs e)
        {
            Click?.Invoke(this, EventArgs.Empty);
        }

        private void SettingsText_MouseEnter(object sender, MouseEventArgs e)
        {
            // The colour is saved on enter and restored on leave, so the line is white only while
            // the mouse is over it.
            _unfocusedColor = SettingsText.Foreground;
            SettingsText.Foreground = Brushes.White;
        }

        private void SettingsText_MouseLeave(object sender, MouseEventArgs e)
        {
            SettingsText.Foreground = _unfocusedColor;
        }
    }
}
