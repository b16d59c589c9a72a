using System.Windows;
using System.Windows.Controls;

namespace caffeine
{
    /// <summary>
    /// The stream tab while offline: the broadcast's title and rating, the camera and microphone
    /// preview, and the button that goes live.
    /// </summary>
    public class ReadyToStreamPanel : UserControl
    {
        public ReadyToStreamPanel()
        {
            var goLive = new Button { Content = "Go Live", Margin = new Thickness(8) };
            goLive.Click += (s, e) => BroadcastManager.StartBroadcast();
            var panel = new StackPanel();
            panel.Children.Add(new BroadcastProperties());
            panel.Children.Add(new DevicePreview());
            panel.Children.Add(goLive);
            Content = panel;
        }
    }
}
