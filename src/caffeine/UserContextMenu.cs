/*
 * Builds and opens a context menu for another user, with follow or unfollow, ignore and report
 * entries. Follow, unfollow and ignore send a request to users/{own caid}/{action}/{target caid}
 * without waiting for it. Follow and unfollow also update the local followed state at once,
 * whatever the request's outcome. Report opens a ReportWindow instead of sending anything.
 */
using System.Net.Http;
using System.Windows;
using System.Windows.Controls;
using caffeine.Properties;

namespace caffeine
{
    internal class UserContextMenu
    {
        private string _caid;
        private string _username;
        private UIElement _target;

        private static readonly System.TimeSpan kInputDelayTime = System.TimeSpan.FromMilliseconds(500);

        public UserContextMenu(string caid, string username, UIElement target)
        {
            _caid = caid;
            _username = username;
            _target = target;
        }

        /// <summary>
        /// Because this is async void, no result of the request reaches the caller. HTTP request
        /// failures and cancellations are caught and ignored.
        /// </summary>
        private async void _ClickHelper(string function, bool isDelete = false)
        {
            try
            {
                using (var client = HttpUtilities.GetAuthorizedHttpClient())
                {
                    string url = HttpUtilities.RoadhogURL("v1", $"users/{CaffeineUser.User.caid}/{function}/{_caid}");
                    // Unfollow is sent as a DELETE. The other actions are POSTs with no body.
                    if (isDelete)
                    {
                        await client.DeleteAsync(url);
                    } else
                    {
                        await client.PostAsync(url, null);
                    }
                }
            }
            catch (HttpRequestException)
            {
            }
            catch (System.Threading.Tasks.TaskCanceledException)
            {
            }
        }

        private void Follow_Click(object sender, RoutedEventArgs e)
        {
            _ClickHelper("follow");
            // Runs without waiting for the request, so the local state flips even if the server
            // call fails.
            CaffeineUser.User.SetFollowed(_caid, true);
        }

        private void Unfollow_Click(object sender, RoutedEventArgs e)
        {
            _ClickHelper("unfollow", true);
            CaffeineUser.User.SetFollowed(_caid, false);
        }

        private void Ignore_Click(object sender, RoutedEventArgs e)
        {
            _ClickHelper("ignore");
        }

        private void Report_Click(object sender, RoutedEventArgs e)
        {
            var window = new ReportWindow(_username, _caid);
            window.Show();
        }


        private MenuItem AddMenuItem(ContextMenu menu, string formatStr, string username, RoutedEventHandler clickHandler)
        {
            var menuItem = new MenuItem();
            menuItem.Click += clickHandler;
            menuItem.Header = string.Format(formatStr, username);
            menu.Items.Add(menuItem);
            return menuItem;
        }

        public void Show()
        {
            // Nothing is shown until a target element, an id and a name are all present. A
            // ViewerControl whose user has not loaded yet has an empty name and stops here.
            if (_target == null || string.IsNullOrWhiteSpace(_caid) || string.IsNullOrWhiteSpace(_username))
            {
                return;
            }

            if (System.DateTime.Now - CaffeineMainWindow.ActivatedTime < kInputDelayTime)
            {
                // skip the context menu if the window has just been activated
                return;
            }

            // WPF reads a single underscore in a MenuItem header as an access-key marker, so
            // doubling it shows the name literally: a_b becomes a__b and displays as a_b.
            var safeUsername = _username.Replace("_", "__");
            var cm = new ContextMenu();

            // A null followed list counts as not followed, so Follow is offered.
            if (CaffeineUser.User.FollowedUsers?.Contains(_caid) == true)
            {
                AddMenuItem(cm, Resources.UnfollowUser, safeUsername, Unfollow_Click);
            } else
            {
                AddMenuItem(cm, Resources.FollowUser, safeUsername, Follow_Click);
            }

            cm.Items.Add(new Separator());
            AddMenuItem(cm, Resources.IgnoreUser, safeUsername, Ignore_Click);
            AddMenuItem(cm, Resources.ReportUser, safeUsername, Report_Click);

            // PlacementTarget ties the menu to the clicked element, and setting IsOpen opens it
            // immediately.
            cm.PlacementTarget = _target;
            cm.IsOpen = true;
        }
    }
}
