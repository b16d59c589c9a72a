/*
 * Models a chat reaction read from a data contract and turns it into WPF controls for display. The
 * type string drives the rest: ReactionType maps it onto a small enum, and ReactionText picks the
 * text to show. Join, leave and follow messages with a named publisher get a compact layout,
 * worded by CollapsedMessageCount. BuildOverlayControl and BuildObrerexControl are separate
 * builders that branch on that same join/leave/follow test. The second fills its message through
 * the static UpdateMessage, which highlights @mentions.
 */
using System;
using System.Runtime.Serialization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace caffeine
{
    /// <summary>
    /// Wire names are the snake_case names in each DataMember attribute. ReactionText and
    /// ReactionType have no attribute, so they are not serialized and are recomputed on every read.
    /// </summary>
    [DataContract]
    public class Reaction : IOverlayMessage
    {
        #region Public Properties
        [DataMember(Name = "publisher")]
        public Publisher Publisher { get; set; }
        
        [DataMember(Name = "id")]
        public string ID { get; set; }

        [DataMember(Name = "type")]
        public string MessageType { get; set; }

        [DataMember(Name = "body")]
        public MessageBody Body { get; set; }

        [DataMember(Name = "endorsement_count")]
        public int EndorsementCount { get; set; }
        
        [DataMember(Name = "from_followed_user")]
        public bool FromFollowedUser { get; set; }

        /// <summary>
        /// Number of similar messages folded into this one: 0 means just the publisher, 1 selects
        /// the fixed 'one other' wording, and any other value is formatted into the plural wording.
        /// </summary>
        [DataMember(Name = "collapsed_message_count")]
        public int CollapsedMessageCount { get; set; }        

        public string ReactionText
        {
            get
            {                
                // Share is tested before the body, so a share always shows the fixed resource text
                // even when it has a body. A missing body gives an empty string, which
                // UpdateMessage treats as a possible digital item message.
                if (this.MessageType == kShare)
                {                    
                    return Properties.Resources.ReactionSharedYourStream;
                }
                else if (this.Body != null)
                {
                    return this.Body.Text;
                }
                else
                {                    
                    return String.Empty;
                }
            }
        }

        // There are more reaction types possible, but this is the list more commonly used
        // by message handlers (for popups, chat color changes, etc)
        public enum ReactionTypeEnum
        {
            Reaction,
            DigitalItem,
            Share,
            Join,
            Leave,
            Follow,
            Ignore,
            /// <summary>
            /// Pinned to -1 so it stays apart from the values 0 to 6 that declaration order gives
            /// the other members.
            /// </summary>
            Unknown = -1
        };        
        public ReactionTypeEnum ReactionType
        {
            get
            {
                // Exact, case-sensitive match of the raw type string against the constants below;
                // a null or unrecognised string matches no case.
                switch (this.MessageType)
                {
                    case kReaction:
                        return ReactionTypeEnum.Reaction;

                    case kDigitalItem:
                        return ReactionTypeEnum.DigitalItem;

                    case kShare:
                        return ReactionTypeEnum.Share;

                    case kJoin:
                        return ReactionTypeEnum.Join;

                    case kLeave:
                        return ReactionTypeEnum.Leave;

                    case kFollow:
                        return ReactionTypeEnum.Follow;

                    case kIgnore:
                        return ReactionTypeEnum.Ignore;
                }

                // The getter runs anew on every read, so this debug line repeats each time an
                // unknown type is read.
                Log.Debug("Unknown reaction type received: " + this.MessageType);
                return ReactionTypeEnum.Unknown;
            }
        }
        
        #endregion

        #region Private Members
        private const string kReaction = "reaction";
        private const string kDigitalItem = "digital_item";
        private const string kJoin = "join";
        private const string kLeave = "leave";
        private const string kFollow = "follow";
        private const string kShare = "share";
        /// <summary>
        /// The wire value 'rescind' is reported as the Ignore type.
        /// </summary>
        private const string kIgnore = "rescind";        
        #endregion                

        /// <summary>
        /// Reads ReactionType up to three times; for an unknown type, each read logs again.
        /// </summary>
        private bool _IsJoinLeaveOrFollowReactionType()
        {
            return (this.ReactionType == ReactionTypeEnum.Join || this.ReactionType == ReactionTypeEnum.Leave || this.ReactionType == ReactionTypeEnum.Follow);
        }

        /// <summary>
        /// Only reached after _IsJoinLeaveOrFollowReactionType holds, so the final branch stands
        /// for leave. Example: a follow with CollapsedMessageCount 3 passes
        /// UserAndOthersFollowedYou and 3 to String.Format, while a count of 1 returns the fixed
        /// 'one other' text.
        /// </summary>
        private string JoinLeaveOrFollowCollapsedSuffix()
        {
            bool isFollow = this.ReactionType == ReactionTypeEnum.Follow;
            bool isJoin = this.ReactionType == ReactionTypeEnum.Join;
            if (isFollow)
            {
                switch (this.CollapsedMessageCount)
                {
                    case 0:
                        return Properties.Resources.UserFollowedYou;
                    case 1:
                        return Properties.Resources.UserAndOneOthersFollowedYou;
                    default:
                        return String.Format(Properties.Resources.UserAndOthersFollowedYou, this.CollapsedMessageCount);
                }
            }
            else if (isJoin)
            {
                switch (this.CollapsedMessageCount)
                {
                    case 0:
                        return Properties.Resources.UserJoinedBroadcast;
                    case 1:
                        return Properties.Resources.UserAndOneOtherJoinedBroadcast;
                    default:
                        return String.Format(Properties.Resources.UserAndOthersJoinedBroadcast, this.CollapsedMessageCount);
                }
            }
            // leave
            else
            {
                switch (this.CollapsedMessageCount)
                {
                    case 0:
                        return Properties.Resources.UserLeftBroadcast;
                    case 1:
                        return Properties.Resources.UserAndOneOtherLeftBroadcast;
                    default:
                        return String.Format(Properties.Resources.UserAndOthersLeftBroadcast, this.CollapsedMessageCount);
                }
            }
        }

        #region IOverlayMessage implementation
        public UserControl BuildOverlayControl()
        {
            // The compact panel needs a name to print, so a join, leave or follow with no
            // publisher or a blank username falls to the general text reaction.
            if (this.Publisher != null && !String.IsNullOrWhiteSpace(this.Publisher.Username) && this._IsJoinLeaveOrFollowReactionType())
            {
                string suffix = this.JoinLeaveOrFollowCollapsedSuffix();
                return new JoinLeaveFollowerPanel(this.ReactionType, this.Publisher.Username, this.FromFollowedUser, suffix);
            }
            else
            {
                // Body?.DigitalItem passes null as the item for a message without a body.
                return new TextReaction(this.ReactionText, this.Publisher.Username, this.FromFollowedUser, this.EndorsementCount, this.Publisher.Badge, this.Body?.DigitalItem);
            }
        }
        #endregion

        #region Message UI Controls Build
        public static void UpdateMessage(string message, TextBlock messageText, string username, TextBlock usernameText, bool hasDigitalItem)
        {
            messageText.Inlines.Clear();
            if (String.IsNullOrEmpty(message))
            {
                if (hasDigitalItem)
                {
                    usernameText.Visibility = Visibility.Collapsed;
                    messageText.Inlines.Add(new Run(username) { Foreground = usernameText.Foreground, FontWeight = FontWeights.Bold });
                    messageText.Inlines.Add(" has sent you a Prop!");
                }                    
                else
                {
                    Log.Error("Received empty reaction with no digital_item");
                    messageText.Visibility = Visibility.Collapsed;
                }
            }
            else
            {
                // Matches '@' followed by one or more word characters.
                string kUsernameReplaced = @"@\w\w*";                
                
                // Wrapping the pattern in a capturing group makes Regex.Split keep each mention as
                // its own element. Example: 'hi @bob!' splits into 'hi ', '@bob', '!'. A message
                // that starts or ends with a mention also yields empty strings, which become empty
                // runs.
                string[] words = System.Text.RegularExpressions.Regex.Split(message, "(" + kUsernameReplaced + ")");
                foreach (string i in words)
                {
                    Run run = new Run(i);
                    // The ^ and $ anchors restyle only pieces that are a whole mention, not the
                    // ordinary text around them.
                    if (System.Text.RegularExpressions.Regex.IsMatch(i, "^" + kUsernameReplaced + "$"))
                    {
                        run.Foreground = usernameText.Foreground;
                        run.FontWeight = FontWeights.Bold;
                    }
                    messageText.Inlines.Add(run);
                }
            }
        }

        public ObrerexReaction BuildObrerexControl()
        {
            ObrerexReaction control = new ObrerexReaction();            
            string insertMessageText;
            string suffix = null;

            // Join/Leave/Follow messages have a special layout (#1105, #1056)
            if (this.Publisher != null && !String.IsNullOrWhiteSpace(this.Publisher.Username) && this._IsJoinLeaveOrFollowReactionType())
            {   
                suffix = this.JoinLeaveOrFollowCollapsedSuffix();
                Bold userNameBold = new Bold();
                userNameBold.Inlines.Add(new Run(this.Publisher.Username));
                // Setting Text to empty first clears the TextBlock, so its content becomes exactly
                // bold name, space, suffix.
                control.Message.Text = String.Empty;
                control.Message.Inlines.Add(userNameBold);
                control.Message.Inlines.Add(" ");
                control.Message.Inlines.Add(suffix);
                // The name already appears bold inside the message, so the separate username line
                // is hidden.
                control.Username.Visibility = Visibility.Collapsed;
                control.Publisher = this.Publisher;
            }
            else
            {
                control.Publisher = this.Publisher;
                control.Username.Text = this.Publisher.Username;
                if (this.FromFollowedUser)
                {
                    // FindResource throws if the application defines no CaffeineCyanBrush
                    // resource.
                    control.Username.Foreground = (Brush)Application.Current.FindResource("CaffeineCyanBrush");    
                }
                insertMessageText = this.ReactionText;
                // The digital item flag comes from the body whatever the type, while the control's
                // DigitalItem below is set only for the digital_item type.
                UpdateMessage(insertMessageText, control.Message, this.Publisher.Username, control.Username, (this.Body?.DigitalItem != null));

                control.EndorsementCount = this.EndorsementCount;
                if (this.ReactionType == ReactionTypeEnum.DigitalItem)
                {
                    control.DigitalItem = this.Body?.DigitalItem;
                }

                //switch through if we have a badge type
                switch (this.Publisher.Badge)
                {
                    // Matching is exact and case-sensitive, so at most one badge is made visible.
                    // A null or other badge value goes to default and changes no badge.
                    case "PARTNER1":
                        control.BadgePartner1.Visibility = Visibility.Visible;
                        break;
                    case "PARTNER2":
                        control.BadgePartner2.Visibility = Visibility.Visible;
                        break;
                    case "PARTNER3":
                        control.BadgePartner3.Visibility = Visibility.Visible;
                        break;
                    case "VERIFIED":
                        control.BadgeVerified.Visibility = Visibility.Visible;
                        break;
                    case "CASTER":
                        control.BadgeCaster.Visibility = Visibility.Visible;
                        break;
                    default:
                        break;                        
                }
            }
            
            return control;
        }        
        #endregion
    }    
}
