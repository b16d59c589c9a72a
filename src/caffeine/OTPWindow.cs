using System.Windows;
using System.Windows.Controls;

namespace caffeine
{
    /// <summary>
    /// Asks for the one-time code mailed to the user and signs in again with it. Closing it
    /// without a code goes back to the sign-in window.
    /// </summary>
    public class OTPWindow : Window
    {
        private bool _submitted;

        public OTPWindow(string username, string password, bool wasFailed)
        {
            Title = "Caffeine";
            SizeToContent = SizeToContent.WidthAndHeight;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            var code = new TextBox { Margin = new Thickness(8), MinWidth = 200 };
            var submit = new Button { Content = "Sign In", Margin = new Thickness(8), IsDefault = true };
            submit.Click += (s, e) =>
            {
                _submitted = true;
                Close();
                AuthenticationManager.GetInstance().Authenticate(username, password, code.Text.Trim());
            };
            var panel = new StackPanel { Margin = new Thickness(8) };
            panel.Children.Add(new TextBlock { Text = "Enter the code we sent to your email.", Margin = new Thickness(8) });
            if (wasFailed)
            {
                panel.Children.Add(new TextBlock { Text = "That code didn't work. Try again.", Margin = new Thickness(8) });
            }
            panel.Children.Add(code);
            panel.Children.Add(submit);
            Content = panel;
            Closed += (s, e) => { if (!_submitted) AuthenticationManager.GetInstance().SignOut(); };
        }
    }
}
