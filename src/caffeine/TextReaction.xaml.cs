/*
 * Builds one chat-reaction bubble from a message, a user name, a follower flag, an endorsement
 * count, a badge and an optional digital item. For a left-edge overlay, the constructor empties
 * two panels and re-adds their children in a new order with left and right margins swapped. It
 * then fills in the text and shows at most one badge. The endorsement and digital-item panels
 * appear only when they apply, and each one narrows the message's maximum width.
 */
using System;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows;

namespace caffeine
{
    /// <summary>
    /// Interaction logic for TextReaction.xaml
    /// </summary>
    public partial class TextReaction : UserControl
    {
        /// <summary>
        /// These images are shared by every instance and filled once by the static constructor.
        /// </summary>
        private static ImageSource _hex_0_9_votes;
        private static ImageSource _hex_10_99_votes;
        private static ImageSource _hex_100_999_votes;
        private static ImageSource _hex_gte1k_votes_or_white;

        /// <summary>
        /// Each key must exist in the application resources as a DrawingImage; otherwise
        /// FindResource or the cast throws, and the type cannot be initialized.
        /// </summary>
        static TextReaction()
        {
            _hex_0_9_votes = (DrawingImage)Application.Current.FindResource("upvote_0_9");
            _hex_10_99_votes = (DrawingImage)Application.Current.FindResource("upvote_10_99");
            _hex_100_999_votes = (DrawingImage)Application.Current.FindResource("upvote_100_999");
            _hex_gte1k_votes_or_white = (DrawingImage)Application.Current.FindResource("upvote_1k_plus_and_white");
        }

        /// <summary>
        /// Picks an image by count band and always uses black text: 5 gives the 0-9 image, 42 the
        /// 10-99 one, 150 the 100-999 one and 1500 the last; zero and negative counts fall in the
        /// first band.
        /// </summary>
        public static ImageSource ReactionCountImageForEndorsementCount(int count, out SolidColorBrush brush)
        {
            brush = Brushes.Black;
            if (count <= 9) return _hex_0_9_votes;
            if (count <= 99) return _hex_10_99_votes;
            if (count <= 999) return _hex_100_999_votes;

            return _hex_gte1k_votes_or_white;
        }

        /// <summary>
        /// Ignores the count and always returns the last image with a black brush; this is the
        /// method the constructor uses.
        /// </summary>
        public static ImageSource ReactionCountImageForOverlayEndorsementCount(int count, out SolidColorBrush brush)
        {
            brush = Brushes.Black;
            return _hex_gte1k_votes_or_white;
        }

        public TextReaction(string message, string user, bool follower, int endorsementCount, string badge, DigitalItem digitalItem)
        {
            InitializeComponent();

            if (ApplicationMonitor.OverlayAlignment == ApplicationEdge.Left)
            {
                // Since we don't have a pre-defined control set, remove and re-add in the proper sequence.
                ContentPanel.BeginInit();
                ContentPanel.Children.Clear();
                UserTextPanel.BeginInit();
                UserTextPanel.Children.Clear();

                MessageText.TextAlignment = TextAlignment.Left;
                // Swapping Left and Right mirrors the spacing, e.g. a margin of 4,0,8,0 becomes
                // 8,0,4,0.
                Endorsement.Margin = new Thickness(Endorsement.Margin.Right, Endorsement.Margin.Top, Endorsement.Margin.Left, Endorsement.Margin.Bottom);
                DigitalItemPanel.Margin = new Thickness(DigitalItemPanel.Margin.Right, DigitalItemPanel.Margin.Top, DigitalItemPanel.Margin.Left, DigitalItemPanel.Margin.Bottom);
                MessagePanel.Margin = new Thickness(MessagePanel.Margin.Right, MessagePanel.Margin.Top, MessagePanel.Margin.Left, MessagePanel.Margin.Bottom);

                // Added in this order so the endorsement comes first and the message last in the
                // panel.
                ContentPanel.Children.Add(Endorsement);
                ContentPanel.Children.Add(DigitalItemPanel);
                ContentPanel.Children.Add(MessagePanel);

                ContentPanel.EndInit();

                BadgeCaster.Margin = new Thickness(BadgeCaster.Margin.Right, BadgeCaster.Margin.Top, BadgeCaster.Margin.Left, BadgeCaster.Margin.Bottom);
                // The badges are re-added before UserText, so they come ahead of the name in this
                // layout.
                UserTextPanel.Children.Add(BadgeCaster);
                BadgePartner1.Margin = new Thickness(BadgePartner1.Margin.Right, BadgePartner1.Margin.Top, BadgePartner1.Margin.Left, BadgePartner1.Margin.Bottom);
                UserTextPanel.Children.Add(BadgePartner1);
                BadgePartner2.Margin = new Thickness(BadgePartner2.Margin.Right, BadgePartner2.Margin.Top, BadgePartner2.Margin.Left, BadgePartner2.Margin.Bottom);
                UserTextPanel.Children.Add(BadgePartner2);
                BadgePartner3.Margin = new Thickness(BadgePartner3.Margin.Right, BadgePartner3.Margin.Top, BadgePartner3.Margin.Left, BadgePartner3.Margin.Bottom);
                UserTextPanel.Children.Add(BadgePartner3);
                BadgeVerified.Margin = new Thickness(BadgeVerified.Margin.Right, BadgeVerified.Margin.Top, BadgeVerified.Margin.Left, BadgeVerified.Margin.Bottom);
                UserTextPanel.Children.Add(BadgeVerified);

                UserTextPanel.Children.Add(UserText);

                UserTextPanel.EndInit();
            }

            // Counts above 99 are shown as 99, e.g. 250 reads as 99.
            endorsementCount = Math.Min(endorsementCount, 99);
            UserText.Text = user;

            if (follower)
            {
                UserText.Foreground = (Brush)FindResource("CaffeineCyanBrush");
                ControlBorder.Background = (Brush)FindResource("FollowedChatBubbleBrush");
                // A followed user also gets the followed bubble background and lighter
                // digital-item text.
                DigitalItemPanel.LightenText();
            }

            Reaction.UpdateMessage(message, MessageText, user, UserText, digitalItem != null);

            // Only one badge can show; a string that matches no case leaves every badge at its
            // XAML visibility.
            if (badge != null)
            {
                switch (badge)
                {
                    case "CASTER":
                        BadgeCaster.Visibility = Visibility.Visible;
                        break;
                    case "PARTNER1":
                        BadgePartner1.Visibility = Visibility.Visible;
                        break;
                    case "PARTNER2":
                        BadgePartner2.Visibility = Visibility.Visible;
                        break;
                    case "PARTNER3":
                        BadgePartner3.Visibility = Visibility.Visible;
                        break;
                    case "VERIFIED":
                        BadgeVerified.Visibility = Visibility.Visible;
                        break;
                }
            }

            // A zero or negative count keeps the endorsement hidden; otherwise its width is
            // subtracted from the message's maximum width so that both fit.
            if (endorsementCount > 0)
            {
                SolidColorBrush brush;
                ImageSource image = ReactionCountImageForOverlayEndorsementCount(endorsementCount, out brush);
                EndorsementCount.Text = $"{endorsementCount}";
                EndorsementCount.Foreground = brush;
                EndorsementImage.Source = image;
                Endorsement.Visibility = Visibility.Visible;

                MessageText.MaxWidth -= Endorsement.Width;
            }

            if (digitalItem != null)
            {
                DigitalItemPanel.Item = digitalItem;
                DigitalItemPanel.Visibility = Visibility.Visible;
                // Measuring with unbounded space fills DesiredSize before layout, so the panel's
                // natural width can be subtracted from the message width.
                DigitalItemPanel.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));

                MessageText.MaxWidth -= DigitalItemPanel.DesiredSize.Width;
            }
        }
    }
}
