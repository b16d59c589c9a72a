/*
 * Renders a join, leave or follow line as a bold user name followed by a semi-bold suffix, with
 * both colours switched when the line comes from a followed user.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace caffeine
{
    public class JoinLeaveFollowerPanel : SimpleMessagePanel
    {
        private static SolidColorBrush _suffixTextColor = new SolidColorBrush(Color.FromArgb(0xff, 0x99, 0x99, 0x99));
        private static SolidColorBrush _suffixTextColorFollowed = Brushes.White;

        /// <summary>
        /// Starts from an empty base message so the inlines added below make up the whole text.
        /// </summary>
        public JoinLeaveFollowerPanel(Reaction.ReactionTypeEnum reactionType, string username, bool fromFollowedUser, string suffix) : base(string.Empty)
        {
            var userNameBold = new Bold();
            // Followed users get the cyan brush looked up from resources; everyone else stays
            // white.
            userNameBold.Inlines.Add(new Run(username)
            {
                Foreground = fromFollowedUser ? (Brush)FindResource("CaffeineCyanBrush") : Brushes.White
            });
            MessageText.Inlines.Add(userNameBold);
            MessageText.Inlines.Add(new Run(" "));
            MessageText.Inlines.Add(new Run(suffix)
            {
                Foreground = fromFollowedUser ? _suffixTextColorFollowed : _suffixTextColor,
                FontWeight = FontWeights.SemiBold
            });
        }
    }
}
