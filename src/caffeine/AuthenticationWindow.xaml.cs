/*
 * Runs the sign-in window. It prefills the username from saved settings and keeps Sign In enabled
 * only while both fields hold non-whitespace text. On sign-in it closes itself and then hands the
 * credentials to AuthenticationManager. The _isSigningIn flag lets the Closing handler tell a
 * sign-in close from a user dismissal; a dismissal starts application shutdown.
 * ShowResendVerification must run before the resend link is used, because it stores the address
 * and HttpClient that ResendEmailLink_Click posts with. _sent blocks repeat posts until a failure
 * clears it.
 */
using System;
using System.ComponentModel;
using System.Net;
using System.Net.Http;
using System.Net.Mail;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace caffeine
{
    /// <summary>
    /// Interaction logic for AuthenticationWindow.xaml
    /// </summary>
    public partial class AuthenticationWindow : Window
    {
        /// <summary>
        /// When showFailure is true, the incorrect-login message is shown in the place of the text
        /// logo.
        /// </summary>
        public AuthenticationWindow(bool showFailure = false)
        {
            InitializeComponent();
            // Subscribed in the constructor so every close goes through
            // AuthenticationWindow_Closing, including the Close call in SignIn_Click.
            this.Closing += new CancelEventHandler(this.AuthenticationWindow_Closing);
            this.Username.Text = Properties.Settings.Default.Username;
            if (showFailure)
            {
                IncorrectLoginMessage.Visibility = Visibility.Visible;
                CaffeineTextLogo.Visibility = Visibility.Hidden;
            }
        }

        private void AuthenticationWindow_Closing(object sender, CancelEventArgs e)
        {
            // A close with no sign-in pending counts as dismissing the window, so the whole app
            // shuts down. During sign-in the close goes ahead and nothing else happens.
            if (!_isSigningIn)
            {
                (Application.Current as App).StartShutdownSequence();
                return;
            }
        }

        /// <summary>
        /// Hides the logo and failure message and shows the resend panel. The stored address and
        /// client are read later by ResendEmailLink_Click and SendFailed, so this must run before
        /// the link is clicked.
        /// </summary>
        internal void ShowResendVerification(string userEmail, HttpClient client)
        {
            CaffeineTextLogo.Visibility = Visibility.Hidden;
            IncorrectLoginMessage.Visibility = Visibility.Hidden;
            ResendEmailPanel.Visibility = Visibility.Visible;
            _resendAddress = userEmail;
            _resendClient = client;
            ResendEmailPrompt.Text = Properties.Resources.VerifyEmailTitle;
            ResendEmailMessage.Text = string.Format(Properties.Resources.VerifyEmailInstruction, _resendAddress);
        }

        private async void ResendEmailLink_Click(object sender, RoutedEventArgs e)
        {
            // _sent stays true after a successful send, and only SendFailed clears it. Clicks
            // during a request, or after a success, therefore do nothing; the arrow cursor shows
            // this.
            if (_sent)
            {
                return;
            }
            _sent = true;
            ResendEmailLink.Cursor = Cursors.Arrow;
            ResendEmailMessage.Text = "Sending…";
            var emailHost = string.Empty;
            try
            {
                // MailAddress throws on a malformed address. That failure is only logged, and the
                // request below is still sent.
                var address = new MailAddress(_resendAddress);
                emailHost = address.Host;
            }
            catch (Exception ex)
            {
                Log.Error(string.Format("Failed to parse email address. {0}", ex));
            }
            try
            {
                var url = HttpUtilities.RoadhogURL("v1", "account/resend-verification");
                // The POST has an empty body, so the request depends on the client that was passed
                // to ShowResendVerification.
                var response = await _resendClient.PostAsync(url, new StringContent(""));
                if (response.IsSuccessStatusCode)
                {
                    ResendEmailPrompt.Text = Properties.Resources.VerifyEmailSent;
                    ResendEmailMessage.Text = string.Format(Properties.Resources.VerifyEmailMessage, _resendAddress);
                    Log.Info("Resend verification email succeeded");
                    return;
                }
                // A non-success status and an exception both go through SendFailed, so the user
                // can click again to retry.
                SendFailed();
                Log.Error(string.Format("Resend verification email failed. {0}", response.StatusCode));
                return;
            }
            catch (Exception ex)
            {
                SendFailed();
                Log.Error(string.Format("Resent verification request failed. {0}", ex));
                return;
            }
        }

        /// <summary>
        /// Undoes the in-flight state set by ResendEmailLink_Click: it clears _sent, restores the
        /// hand cursor and shows the failure title above the original instructions.
        /// </summary>
        private void SendFailed()
        {
            _sent = false;
            ResendEmailLink.Cursor = Cursors.Hand;
            ResendEmailPrompt.Text = Properties.Resources.VerifyEmailFailed;
            ResendEmailMessage.Text = string.Format(Properties.Resources.VerifyEmailInstruction, _resendAddress);
        }

        private void ForgotPassword_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            HttpUtilities.LaunchBrowser(Properties.Resources.ForgotPasswordLink);
            e.Handled = true;
        }
        private void Chrome_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // WPF's DragMove only works while the left mouse button is down, and this handler runs
            // on that press. It lets the custom chrome move the window.
            DragMove();
            e.Handled = true;
        }
        private void Username_GotFocus(object sender, RoutedEventArgs e)
        {
            UsernameDefaultText.Visibility = Visibility.Hidden;
        }
        private void Username_LostFocus(object sender, RoutedEventArgs e)
        {
            // The placeholder returns on blur only when the box is empty or all whitespace. For
            // example, a username of "  " still shows the placeholder.
            if (string.IsNullOrWhiteSpace((sender as TextBox).Text))
            {
                UsernameDefaultText.Visibility = Visibility.Visible;
            }
            return;
        }
        private void Password_GotFocus(object sender, RoutedEventArgs e)
        {
            PasswordDefaultText.Visibility = Visibility.Hidden;
        }
        private void Password_LostFocus(object sender, RoutedEventArgs e)
        {
            // Same rule as the username box: a whitespace-only password brings the placeholder
            // back.
            if (string.IsNullOrWhiteSpace((sender as PasswordBox).Password))
            {
                PasswordDefaultText.Visibility = Visibility.Visible;
            }
            return;
        }

        private void _UpdateSignInButtonState()
        {
            // Both fields must have non-whitespace text. For example, username "a" with password "
            // " keeps the button disabled.
            SignIn.IsEnabled = !string.IsNullOrWhiteSpace(Username.Text) && !string.IsNullOrWhiteSpace(Password.Password);
        }

        private void Password_PasswordChanged(object sender, RoutedEventArgs e)
        {
            _UpdateSignInButtonState();
            e.Handled = true;
        }

        private void Username_TextChanged(object sender, TextChangedEventArgs e)
        {
            _UpdateSignInButtonState();
            e.Handled = true;
        }

        private void SignIn_Click(object sender, RoutedEventArgs e)
        {
            // The flag must be set before Close, or the Closing handler would start shutdown.
            // Authentication then starts after the window has closed.
            _isSigningIn = true;
            Close();
            AuthenticationManager.GetInstance().Authenticate(Username.Text, Password.Password, null);
            e.Handled = true;
        }

        private void SignUpLink_Click(object sender, RoutedEventArgs e)
        {
            HttpUtilities.LaunchBrowser(Properties.Resources.w3_SignUp);
        }
        private string _resendAddress;
        private HttpClient _resendClient;
        private bool _sent;
        private bool _isSigningIn;
    }
}
