/*
 * Lists the current broadcast's viewers, newest first, with total and anonymous counts. When
 * loaded, the window first replays the viewers BroadcastManager already knows. It then follows the
 * viewer list's add, remove and count events and the broadcast's state changes until unloaded.
 * Each viewer id maps to one ViewerControl, so a repeated add is ignored and a removal drops
 * exactly that control. Closing only hides the window, and going OFFLINE clears and hides it.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace caffeine
{
    /// <summary>
    /// Interaction logic for ViewerListWindow.xaml
    /// </summary>
    public partial class ViewerListWindow : Window
    {
        public ViewerListWindow()
        {
            InitializeComponent();

            // Field initializers run before this body, so _controlCache already exists when
            // ClearViewers empties it.
            ClearViewers();

            this.Loaded += ViewerListWindow_Loaded;
            this.Unloaded += ViewerListWindow_Unloaded;
            Closing += ViewerListWindow_Closing;
        }

        private void ViewerListWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // Catch-up runs before subscribing. When a broadcast is not idle, counts and existing
            // viewers are filled in from the current list.
            if (!BroadcastManager.IsIdle)
            {
                ViewerList_ViewerCountUpdated();

                foreach ((string caid, Task<User> userTask) in BroadcastManager.Broadcast.ViewerList.Viewers)
                {
                    ViewerList_ViewerAdded(caid, userTask);
                }
            }

            BroadcastManager.Broadcast.BroadcastStateChanged += Broadcast_BroadcastStateChanged;
            var vl = BroadcastManager.Broadcast.ViewerList;
            vl.ViewerCountUpdated += ViewerList_ViewerCountUpdated;
            vl.ViewerAdded += ViewerList_ViewerAdded;
            vl.ViewerRemoved += ViewerList_ViewerRemoved;
        }

        private void ViewerListWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Cancelling the close and hiding instead keeps this instance usable for later
            // showing.
            e.Cancel = true;

            Hide();
        }

        private void ViewerListWindow_Unloaded(object sender, RoutedEventArgs e)
        {
            BroadcastManager.Broadcast.BroadcastStateChanged -= Broadcast_BroadcastStateChanged;
            var vl = BroadcastManager.Broadcast.ViewerList;
            vl.ViewerCountUpdated -= ViewerList_ViewerCountUpdated;
            vl.ViewerAdded -= ViewerList_ViewerAdded;
            vl.ViewerRemoved -= ViewerList_ViewerRemoved;
        }

        private void ClearViewers()
        {
            TotalViewerCount.Text = "0";
            TotalViewerText.Text = Properties.Resources.MultipleViewers;
            AnonymousViewerCount.Text = "0";
            AnonymousViewerRow.Visibility = Visibility.Collapsed;
            ViewerContainer.Children.Clear();
            _controlCache.Clear();
        }

        private void Broadcast_BroadcastStateChanged(object sender, string currentValue, string oldValue)
        {
            if (currentValue == "OFFLINE")
            {
                ClearViewers();
                Hide();
            }
        }

        Dictionary<string, ViewerControl> _controlCache = new Dictionary<string, ViewerControl>();

        private void ViewerList_ViewerAdded(string caid, Task<User> userTask)
        {
            // Keeps one control per viewer id, for example when a viewer replayed on load is
            // reported again by ViewerAdded.
            if (_controlCache.ContainsKey(caid)) return;

            var control = new ViewerControl(userTask);
            // Index 0 puts the newest viewer at the top.
            ViewerContainer.Children.Insert(0, control);
            _controlCache[caid] = control;
        }

        private void ViewerList_ViewerRemoved(string caid)
        {
            if (_controlCache.TryGetValue(caid, out var control))
            {
                ViewerContainer.Children.Remove(control);
                _controlCache.Remove(caid);
            }
        }

        private void ViewerList_ViewerCountUpdated()
        {
            var vl = BroadcastManager.Broadcast.ViewerList;

            TotalViewerCount.Text = $"{vl.TotalViewerCount}";
            // Exactly one viewer picks the singular label. Zero and any larger count use the
            // plural.
            TotalViewerText.Text = vl.TotalViewerCount == 1 ? Properties.Resources.OneViewer : Properties.Resources.MultipleViewers;
            AnonymousViewerCount.Text = $"{vl.AnonymousViewerCount}";
            // The anonymous row appears only when there is at least one anonymous viewer.
            AnonymousViewerRow.Visibility = vl.AnonymousViewerCount > 0 ? Visibility.Visible : Visibility.Collapsed;
        }

    }
}
