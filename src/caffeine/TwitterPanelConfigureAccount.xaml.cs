/*
 * Links a Twitter account. The button opens a browser at a redirect URL fetched for "twitter",
 * then polls the user's identities every three seconds until CanTweet becomes true or the control
 * is unloaded. _Waiting is the shared flag: the click sets it, Unloaded clears it, and both the
 * polling loop and the final tab swap check it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Threading.Tasks;
using caffeine.CaffeineStyle;

namespace caffeine
{
    public partial class TwitterPanelConfigureAccount : UserControl
    {
        private bool _Waiting { get; set; }

        public TwitterPanelConfigureAccount()
        {
            InitializeComponent();

            Message.Text = caffeine.Properties.Resources.TxtSocialConnectTwitterAcccountMessage;
            ConnectButton.Content = caffeine.Properties.Resources.TxtSocialConnectTwitterAccountButtonText;
            this.Unloaded += new RoutedEventHandler(TwitterPanelConfigureAccount_Unloaded);
        }

        private void TwitterPanelConfigureAccount_Unloaded(Object sender, RoutedEventArgs e)
        {
            _Waiting = false;
        }

        private void ConnectButton_Click(object sender, RoutedEventArgs e)
        {
            this.Cursor = Cursors.Wait;
            ConnectButton.IsEnabled = false;
            _Waiting = true;
            // Not awaited, so the click handler returns at once while polling goes on.
            GetTwitterIdentityAsync();
        }

        private async void GetTwitterIdentityAsync()
        {
            var success = false;
            // When no URL can be opened, no polling happens and the button is re-enabled straight
            // away.
            var result = await HttpUtilities.OperationWithRetry( _RedirectToTracer, 1u );
            if(result)
            {
                // Has no attempt limit and ends only on success or when Unloaded clears _Waiting.
                while (_Waiting)
                {
                    await Task.Delay(3 * 1000);

                    await CaffeineUser.RefreshIdentities();
                    success = CaffeineUser.User.CanTweet;

                    if(success)
                    {
                        break;
                    }
                }
                
            }

            ConnectButton.IsEnabled = true;
            this.Cursor = Cursors.Arrow;

            // Both must be true. If the control is unloaded mid-poll, _Waiting is false and the
            // tab is left unchanged even when linking succeeds.
            if(_Waiting & success)
            {
                CaffeineMainWindowController.MainWindow.ReplaceCurrentTabPanelContent(new TwitterPanel());
            }
        }

        private async Task<bool> _RedirectToTracer()
        {
            // A null, empty or whitespace URL returns false and no browser is launched.
            var url = await HttpUtilities.RedirectURL( "twitter" );
            if(!String.IsNullOrWhiteSpace(url))
            {
                HttpUtilities.LaunchBrowser( url );
                return true;
            }
            return false;
        }
    }
}
