using System.Windows;
using System.Windows.Controls;

namespace caffeine
{
    /// <summary>
    /// The Twitter tab: the text of the tweet sent with "Tweet Now" while live, kept in Settings;
    /// a user whose Twitter account is not linked gets TwitterPanelConfigureAccount instead.
    /// </summary>
    public class TwitterPanel : UserControl
    {
        public const string DefaultTweet = "I'm live now!";

        public TwitterPanel()
        {
            if (CaffeineUser.User == null || !CaffeineUser.User.CanTweet)
            {
                Content = new TwitterPanelConfigureAccount();
                return;
            }
            var text = new TextBox { Margin = new Thickness(8), TextWrapping = TextWrapping.Wrap, AcceptsReturn = true, MinHeight = 60 };
            text.Text = string.IsNullOrWhiteSpace(Properties.Settings.Default.TweetNowText) ? DefaultTweet : Properties.Settings.Default.TweetNowText;
            text.LostFocus += (s, e) =>
            {
                Properties.Settings.Default.TweetNowText = text.Text;
                Properties.Settings.Default.Save();
            };
            var tweet = new Button { Content = "Tweet Now", Margin = new Thickness(8) };
            tweet.Click += (s, e) =>
            {
                Properties.Settings.Default.TweetNowText = text.Text;
                Properties.Settings.Default.Save();
                BroadcastManager.TweetNow();
            };
            var panel = new StackPanel();
            panel.Children.Add(text);
            panel.Children.Add(tweet);
            Content = panel;
        }
    }
}
