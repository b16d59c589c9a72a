/*
 * Displays the live viewer count, a broadcast status line and credits earned in the overlay.
 * Layout and network status are fixed at construction. When the overlay sits on the left edge, the
 * panel is aligned left and its containers are flipped horizontally. A bad network swaps the live
 * message for a network warning. Setting CreditsEarned above zero reveals either the normal or the
 * maintenance-mode credits container.
 */
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace caffeine
{
    /// <summary>
    /// Interaction logic for ViewerCountPanel.xaml
    /// </summary>
    public partial class ViewerCountPanel : UserControl
    {
        public static DependencyProperty CreditsEarnedProperty = DependencyProperty.Register("CreditsEarned", typeof(long), typeof(ViewerCountPanel));
        
        public ViewerCountPanel()
        {
            this.InitializeComponent();

            if (ApplicationMonitor.OverlayAlignment == ApplicationEdge.Left)
            {
                var mirrorTransform = new ScaleTransform();
                // ScaleX of -1 mirrors horizontally. One transform instance is shared by all four
                // containers.
                mirrorTransform.ScaleX = -1;

                this.HorizontalAlignment = HorizontalAlignment.Left;
                Container.RenderTransform = ViewerContainer.RenderTransform =  CreditsContainer.RenderTransform = StatusContainer.RenderTransform = mirrorTransform;
            }

            if (!BroadcastManager.Broadcast.NetworkGood)
            {
                LiveMessage.Visibility = Visibility.Hidden;
                NetworkIssueMessage.Visibility = Visibility.Visible;
                // Alpha 191 of 255 makes the black about 75% opaque.
                StatusBorder.Background = new SolidColorBrush(Color.FromArgb(191, 0, 0, 0));
            }
        }

        public void SetViewerCount(int count) => ViewerCount.Text = $"{count}";

        public long CreditsEarned
        {
            get { return (long)this.GetValue(CreditsEarnedProperty); }
            // This logic runs only when the value is assigned through the property; a binding or a
            // SetValue call on CreditsEarnedProperty skips it. A value of zero or less leaves
            // visibility as it was.
            set
            {
                this.SetValue(CreditsEarnedProperty, value);

                if (value > 0)
                {
                    if (CaffeineUser.User.MaintenanceMode)
                    {
                        MaintenanceCreditsContainer.Visibility = Visibility.Visible;
                        CreditsContainer.Visibility = Visibility.Collapsed;
                    }
                    else
                    {
                        CreditsContainer.Visibility = Visibility.Visible;
                        MaintenanceCreditsContainer.Visibility = Visibility.Collapsed;
                    }
                }
            }
        }
    }
}
