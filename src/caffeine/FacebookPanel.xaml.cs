/*
 * Facebook social panel: the post button follows broadcast state, enabled by Online events,
 * disabled by Offline events and checked again on Loaded. An embedded ConnectAccountControl links
 * or unlinks the Facebook identity through the two private callbacks.
 */
namespace caffeine
{
    using caffeine.Properties;
    using caffeine.View;
    using System;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Threading;

    #region FacebookPanel

    public partial class FacebookPanel : UserControl
    {
        public FacebookPanel()
        {
            InitializeComponent();

            FacebookTitle.Text = Properties.Resources.TxtSocialFacebookTitle;

            BroadcastManager.Online += BroadcastManager_Online;
            BroadcastManager.Offline += BroadcastManager_Offline;
            Loaded += FacebookPanel_Loaded;

            // The lambda reads the connection flag each time it is called, so the control sees the
            // current value rather than one captured at construction.
            var connect = new ConnectAccountControl("facebook", () => { return CaffeineUser.User.IsFacebookConnected; }, _LaunchTracerConnect, _LaunchTracerDisconnect);
            MainPanel.Children.Add(connect);
        }

        private void FacebookPanel_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded covers a panel shown mid-broadcast, before any Online event reaches it.
            PostToFacebookButton.IsEnabled = BroadcastManager.Broadcast.State == "ONLINE";
        }

        private void BroadcastManager_Offline()
        {
            PostToFacebookButton.IsEnabled = false;
        }

        private void BroadcastManager_Online()
        {
            PostToFacebookButton.IsEnabled = true;
        }

        private void PostMessageButton_Click(object sender, RoutedEventArgs e)
        {
            // don't allow multiple submissions
            PostToFacebookButton.IsEnabled = false;

            BroadcastManager.PostToFacebook();

            // One-shot timer: the Tick handler stops it, so the button is re-enabled once, two
            // seconds after the post request.
            var t = new DispatcherTimer();
            t.Tick += (object s, EventArgs ea) =>
            {
                var timer = s as DispatcherTimer;
                PostToFacebookButton.IsEnabled = true;
                timer.Stop();
            };
            t.Interval = new TimeSpan(0, 0, seconds: 2);
            t.Start();
        }

        private async Task<bool> _LaunchTracerConnect()
        {
            var url = await HttpUtilities.RedirectURL("facebook");
            // Only a non-blank redirect URL is opened; true tells the control the browser was
            // launched.
            if (!String.IsNullOrWhiteSpace(url))
            {                
                HttpUtilities.LaunchBrowser(url);
                return true;
            }
            return false;
        }

        private Task<bool> _LaunchTracerDisconnect()
        {
            return HttpUtilities.DisconnectIdentity("facebook");
        }
    }
    #endregion
}
