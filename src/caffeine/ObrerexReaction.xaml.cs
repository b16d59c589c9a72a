/*
 * One reaction entry stamps its creation time. When its publisher has a username and is not the
 * signed-in user, a click opens a user context menu for that publisher. Endorsement count and
 * digital item setters fill optional badges.
 */
namespace caffeine
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media;

    public partial class ObrerexReaction : UserControl
    {
        public string ID { get; set; }

        private Publisher _publisher;
        public Publisher Publisher
        {
            get { return _publisher; }
            set
            {
                _publisher = value;
                if (IsActionable())
                {
                    this.Cursor = Cursors.Hand;
                    this.ToolTip = @"Click for options";
                }
            }
        }

        public ObrerexReaction()
        {
            InitializeComponent();
            // Short time string in the current culture, lowercased, taken when the control is
            // built rather than from the reaction's data.
            TimestampText.Text = DateTime.Now.ToShortTimeString().ToLower();
        }

        private bool IsActionable()
        {
            return _publisher != null && !string.IsNullOrWhiteSpace(_publisher.Username) && _publisher.CAID != CaffeineUser.User.caid;
        }

        private void Border_Click(object sender, MouseButtonEventArgs e)
        {
            if (IsActionable())
            {
                // The menu is anchored on the clicked element and keyed by the publisher's CAID
                // and username.
                var menu = new UserContextMenu(_publisher.CAID, _publisher.Username, sender as UIElement);
                menu.Show();
            }
        }

        public int EndorsementCount
        {
            set
            {
                if (value > 0)
                {
                    // Counts above 99 show as 99, e.g. 150 gives "99"; zero or negative values
                    // change nothing.
                    value = Math.Min(value, 99);
                    SolidColorBrush color;
                    var image = TextReaction.ReactionCountImageForEndorsementCount(value, out color);
                    ReactionCountHex.Source = image;
                    ReactionCount.Text = value.ToString();
                    ReactionCountCanvas.Visibility = Visibility.Visible;
                }
            }
        }

        public DigitalItem DigitalItem
        {
            set
            {
                // A null item collapses the panel so it takes no layout space.
                if (value == null)
                {
                    DigitalItemPanel.Visibility = Visibility.Collapsed;
                    return;
                }
                DigitalItemPanel.Item = value;
                DigitalItemPanel.Visibility = Visibility.Visible;
            }
        }

    }
}
