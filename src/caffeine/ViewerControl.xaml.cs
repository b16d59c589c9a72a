/*
 * Shows one viewer's name and badge, filled in once a pending user lookup completes. The control
 * stays collapsed until the task finishes, and a null user makes it remove itself from its parent
 * StackPanel. Once loaded, the name is cyan when the viewer is in the current user's followed list
 * and white otherwise. The colour is refreshed on every FollowedUsersUpdated until the control
 * unloads. A mouse-up opens the user context menu for this viewer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace caffeine
{
    /// <summary>
    /// Interaction logic for ViewerControl.xaml
    /// </summary>
    public partial class ViewerControl : UserControl
    {
        public ViewerControl(Task<User> userTask)
        {
            InitializeComponent();

            // Because AwaitUser is async void, the constructor returns before the user is known.
            AwaitUser(userTask);
        }

        private string caid;

        private async void AwaitUser(Task<User> userTask)
        {
            // Everything is reset before awaiting, so nothing stale shows while the lookup is
            // pending.
            Visibility = Visibility.Collapsed;

            Username.Text = "";

            BadgePartner1.Visibility = Visibility.Collapsed;
            BadgePartner2.Visibility = Visibility.Collapsed;
            BadgePartner3.Visibility = Visibility.Collapsed;
            BadgeVerified.Visibility = Visibility.Collapsed;
            BadgeCaster.Visibility = Visibility.Collapsed;

            User user = await userTask;

            if (user == null)
            {
                Log.Debug("Got null user; removing from viewer list");
                (Parent as StackPanel)?.Children?.Remove(this);
                return;
            }

            caid = user.caid;
            Username.Text = user.username;
            // At most one badge is shown. An unknown or null badge leaves all of them hidden.
            switch (user.badge)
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

            UpdateFollowed();
            Visibility = Visibility.Visible;
            // Subscribing only after a user arrives means a control removed for a null user never
            // attaches to FollowedUsersUpdated.
            this.Unloaded += ViewerControl_Unloaded;

            CaffeineUser.User.FollowedUsersUpdated += UpdateFollowed;
        }

        private void UpdateFollowed()
        {
            if (CaffeineUser.User.FollowedUsers?.Contains(caid) == true)
            {
                Username.Foreground = (Brush)FindResource("CaffeineCyanBrush");
            } else
            {
                Username.Foreground = Brushes.White;
            }
        }

        private void ViewerControl_Unloaded(object sender, RoutedEventArgs e)
        {
            CaffeineUser.User.FollowedUsersUpdated -= UpdateFollowed;
        }

        private void ViewerControl_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // Before the user arrives, caid is null and the name is empty, so UserContextMenu.Show
            // returns without opening anything.
            var contextMenu = new UserContextMenu(caid, Username.Text, sender as UIElement);
            contextMenu.Show();
        }
    }
}
