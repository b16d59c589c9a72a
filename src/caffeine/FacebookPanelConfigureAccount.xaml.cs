/*
 * Lets the user link a Facebook account. Clicking Connect opens a browser at a redirect URL
 * fetched from the server, then checks the user's identities every three seconds until Facebook
 * shows as connected, and at that point the tab switches to a FacebookPanel. The _Waiting flag is
 * set on click and cleared on unload, and it is the only thing that stops the polling before
 * success.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace caffeine
{
    public partial class FacebookPanelConfigureAccount : UserControl
    {
        bool _Waiting { get; set; }

        public FacebookPanelConfigureAccount()
        {
            InitializeComponent();
            Message.Text = Properties.Resources.TxtSocialConnectFacebookAcccountMessage;
            ConnectButton.Content = Properties.Resources.TxtSocialConnectFacebookAccountButtonText;
            Unloaded += FacebookPanelConfigureAccount_Unloaded;
        }

        private void FacebookPanelConfigureAccount_Unloaded(object sender, RoutedEventArgs e)
        {
            _Waiting = false;
        }

        void ConnectButton_Click(object sender, RoutedEventArgs e)
        {
            Cursor = Cursors.Wait;
            ConnectButton.IsEnabled = false;
            _Waiting = true;
            GetFacebookIdentityAsync();
        }

        async void GetFacebookIdentityAsync()
        {
            var connected = false;
            // A false result skips polling entirely and leaves connected false, so the button is
            // simply re-enabled.
            var canPost = await HttpUtilities.OperationWithRetry(_RedirectToTracer, 1, "GetFacebookIdentityAsync");
            if (canPost)
            {
                while (_Waiting)
                {
                    await System.Threading.Tasks.Task.Delay(3000);

                    await CaffeineUser.RefreshIdentities();
                    connected = CaffeineUser.User.IsFacebookConnected;
                    if (connected)
                        break;
                }
            }

            ConnectButton.IsEnabled = true;
            Cursor = Cursors.Arrow;

            // Rechecking _Waiting stops a panel that was unloaded during the last poll from
            // replacing the tab content.
            if (_Waiting && connected)
                CaffeineMainWindowController.MainWindow.ReplaceCurrentTabPanelContent(new FacebookPanel());
        }

        async System.Threading.Tasks.Task<bool> _RedirectToTracer()
        {
            var response = await HttpUtilities.RedirectURL("facebook");
            if (!string.IsNullOrWhiteSpace(response))
            {
                HttpUtilities.LaunchBrowser(response);
                return true;
            }
            return false;
        }
    }
}
