using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace caffeine
{
    /// <summary>
    /// Reports a viewer: the reason is sent with POST v1/users/{caid}/report.
    /// </summary>
    public class ReportWindow : Window
    {
        public ReportWindow(string username, string caid)
        {
            // ReportUser takes the username as {0}.
            Title = string.Format(Properties.Resources.ReportUser, username);
            SizeToContent = SizeToContent.WidthAndHeight;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            var reason = new TextBox { Margin = new Thickness(8), MinWidth = 300, MinHeight = 80, AcceptsReturn = true, TextWrapping = TextWrapping.Wrap };
            var send = new Button { Content = "Report", Margin = new Thickness(8) };
            send.Click += async (s, e) =>
            {
                // The button is disabled during the send so a second click cannot post a second
                // report. It comes back only after every retry has failed.
                send.IsEnabled = false;
                var content = HttpUtilities.SerializeObject(new Dictionary<string, string> { ["reason"] = reason.Text });
                var sent = await HttpUtilities.OperationWithRetry(async () =>
                {
                    using (var client = HttpUtilities.GetAuthorizedHttpClient())
                    {
                        return (await client.PostAsync(HttpUtilities.RoadhogURL("v1", $"users/{caid}/report"), content)).IsSuccessStatusCode;
                    }
                }, 3, "Report user");
                // On success the window closes. On failure it stays open and keeps the typed
                // reason, so the user can send again.
                if (sent) Close(); else send.IsEnabled = true;
            };
            var panel = new StackPanel { Margin = new Thickness(8) };
            panel.Children.Add(new TextBlock { Text = Title, Margin = new Thickness(8) });
            panel.Children.Add(reason);
            panel.Children.Add(send);
            Content = panel;
        }
    }
}
