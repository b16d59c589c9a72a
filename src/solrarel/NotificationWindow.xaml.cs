/*
 * Shows small toast windows in the lower-right corner of the primary screen's working area. Each
 * static factory picks an image resource and texts, builds a fresh window, fills it through
 * InitializeNotification and calls Show. The Loaded handler then places the window and, when
 * auto-dismiss is on, fades it out and closes it after six seconds. A click action, when one is
 * given, is wired to MouseUp and runs at most once per window. InitializeNotification has to run
 * before Show, because Loaded reads the _autoDismiss value it sets.
 */
using System;
using caffeine;
using Properties = caffeine.Properties;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Input;
using System.Windows.Controls;
using System.Threading.Tasks;

namespace solrarel { 
    /// <summary>
    /// Interaction logic for NotificationWindow.xaml
    /// </summary>
    public partial class NotificationWindow : Window
    {
        static Once _once = new Once();

        /// <summary>
        /// Runs on the first mouse-up; it stays null when no action was given, and then MouseUp is
        /// never subscribed.
        /// </summary>
        Action _action;
        /// <summary>
        /// Read by the Loaded handler; it is true unless InitializeNotification is passed false.
        /// </summary>
        private bool _autoDismiss = true;

        private NotificationWindow()
        {
          InitializeComponent();
          // Placement waits for Loaded because ActualWidth and ActualHeight, which the position is
          // derived from, are only known after layout.
          this.Loaded += NotificationWindow_Loaded;  
        }

        private void InitializeNotification(ImageSource img, string notification, string notificationSubText, string instruction, Action action, bool autoDismiss = true)
        {
          var overlay = new MessageOverlay(img);
          overlay.MessageText.Text = notification;
          overlay.SubText.Text = notificationSubText;
          // A null or whitespace-only instruction, such as the null that MaintenanceMode passes,
          // becomes an empty string.
          overlay.SettingsText.Text = string.IsNullOrWhiteSpace(instruction) ? string.Empty : instruction;

          // Without an action the window ignores clicks entirely.
          if (action != null)
          {
            _action = action;
            this.MouseUp += NotificationWindow_MouseUp;
          }

          Container.Children.Add(overlay);

          _autoDismiss = autoDismiss;   
        }

        private void NotificationWindow_MouseUp(object sender, MouseButtonEventArgs e)
        {
          // always hide for visual on taskbar
          this.Visibility = Visibility.Hidden;

          // ensure only called once 
          this.MouseUp -= NotificationWindow_MouseUp;

          // The window is hidden, not closed; the only Close call is the one at the end of the
          // auto-dismiss fade.
          _action.Invoke();
        }

        public static void ReadyToBroadcastNotification()
        {
            // FindResource throws when the key is missing, and the cast fails unless the resource
            // is a DrawingImage; every factory relies on both.
            var img = (DrawingImage)Application.Current.FindResource("logo");
            var notification = new NotificationWindow();
            notification.InitializeNotification(img, Properties.Resources.ReadyToStream, 
              Properties.Resources.TxtRTSStartNowOrInGame, string.Empty, action: null, autoDismiss: true);  
            notification.Show();
        }

        public static void Offline()
        {
           var img = (DrawingImage)Application.Current.FindResource("popover_done");
           var notification = new NotificationWindow();
           notification.InitializeNotification(img, Properties.Resources.OfflineMessage, string.Empty,
             string.Empty, action: null, autoDismiss: true);  
           notification.Show();
        }

        public static void BroadcastFailed(string message = "", string subtext = "", string instruction = "")
        {
          var img = (DrawingImage)Application.Current.FindResource("warning");
          var notification = new NotificationWindow();

          // Blank arguments fall back to the stock failed-broadcast title and message, and a blank
          // instruction becomes empty.
          message = string.IsNullOrWhiteSpace(message) ? Properties.Resources.FailedBroadcastTitle : message;
          subtext = string.IsNullOrWhiteSpace(subtext) ? Properties.Resources.FailedBroadcastMessage : subtext;
          instruction = string.IsNullOrWhiteSpace(instruction) ? string.Empty : instruction;

          notification.InitializeNotification(img, message, subtext, instruction, action: null, autoDismiss: true);  
          notification.Show();
        }

        public static void MaintenanceMode(bool isInMaintenance)
        {
          ImageSource img;
          string title;
          string subtext;
          // During maintenance the warning image is used; once it is over, the logo is shown with
          // the matching "over" texts.
          if (isInMaintenance)
          {
            title = Properties.Resources.MaintenanceModeTitle;
            subtext = Properties.Resources.MaintenanceModeMessage;
            img = (DrawingImage)Application.Current.FindResource("warning");

          }
          else 
          {
            title = Properties.Resources.MaintenanceModeOverTitle;
            subtext = Properties.Resources.MaintenanceModeOverMessage;
            img = (DrawingImage)Application.Current.FindResource("logo");
          }

          var notification = new NotificationWindow();
          notification.InitializeNotification(img, title, subtext, instruction: null, action: null, autoDismiss:true);
          notification.Show();
        }

        public static void Info(string title, string message, string instruction, Action action, bool autoDismiss = true)
        {
          var img = (DrawingImage)Application.Current.FindResource("logo"); 
          var notification = new NotificationWindow();
          // Info and Warning differ only in the image; the caller chooses the texts, the action
          // and auto-dismiss.
          notification.InitializeNotification(img, title, message, instruction, action, autoDismiss);
          notification.Show();
        }

        public static void Warning(string title, string message, string instruction, Action action, bool autoDismiss = true)
        {
          var img = (DrawingImage)Application.Current.FindResource("warning"); 
          var notification = new NotificationWindow();
          notification.InitializeNotification(img, title, message, instruction, action, autoDismiss);
          notification.Show();
        }

        /// <summary>
        /// Still On Air Notification called when we detect user is still on air, we will show recover description 
        /// and give an option to user to force turn off stream 
        /// </summary>
        public static void StillLive()
        {
          // Dispatcher.Invoke runs the creation synchronously on the UI thread, so StillLive can
          // be called from any thread, while most other factories create the window on the calling
          // thread.
          Application.Current.Dispatcher.Invoke(() => { _StillLive(); });  
        }

        static void _StillLive()
        {
          var img = (DrawingImage)Application.Current.FindResource("live_rect");
          var notification = new NotificationWindow();
          // Clicking this notification stops the broadcast.
          notification.InitializeNotification(img, Properties.Resources.TxtStillLiveMessage, 
            Properties.Resources.TxtStillLiveSubText, Properties.Resources.TxtStillLiveSettings, 
            () => { BroadcastManager.StopBroadcast(); }, true);  
          notification.Show();
        }

        public static void StillLiveNoWindow()
        {
          Application.Current.Dispatcher.Invoke(() => { _StillLiveNoWindow(); });  
        }

        static void _StillLiveNoWindow()
        {
          var img = (DrawingImage)Application.Current.FindResource("live_rect");
          var notification = new NotificationWindow();
          // Here a click brings up the main window instead of stopping anything.
          notification.InitializeNotification(img, Properties.Resources.TxtStillLiveMessage, 
            Properties.Resources.TxtStillLiveNoWindowSubText, Properties.Resources.TxtStillLiveNoWindowSettings, 
            () => CaffeineMainWindowController.ShowMainWindow(), true);  
          notification.Show();
        }

        public static void Live()
        {
            var img = (DrawingImage)Application.Current.FindResource("live_rect");
            var notification = new NotificationWindow();
            // As in StillLive, clicking stops the broadcast.
            notification.InitializeNotification(img, Properties.Resources.OnlineMessage, Properties.Resources.StartGameToAddToStream, 
              string.Empty, action: () => { BroadcastManager.StopBroadcast(); }, autoDismiss: true);  
            notification.Show();
        }  
       
        void NotificationWindow_Loaded(object sender, RoutedEventArgs e)
        {
          var rect = System.Windows.Forms.Screen.PrimaryScreen.WorkingArea;
          // WorkingArea is in device pixels, and TransformFromDevice converts its bottom-right
          // corner to WPF units: at 150% scaling a right edge of 2880 px becomes 1920, so a window
          // 300 units wide gets Left = 1920 - 300 - 20 = 1600.
          Matrix m = PresentationSource.FromVisual(this).CompositionTarget.TransformFromDevice;
          var ptTopRight = m.Transform(new Point(rect.Right, rect.Bottom));

          // The 20-unit margin keeps the window clear of the working area's edges.
          this.Left = ptTopRight.X - this.ActualWidth - 20;
          this.Top = ptTopRight.Y - this.ActualHeight - 20;

          if (_autoDismiss)
          {
              _CloseInMS(6000);
          }
        }

        /// <summary>
        /// Called from Loaded on the UI thread, so the code after the await resumes there and may
        /// touch the window; the 6000 ms wait plus the 300 ms fade keeps a toast up for about 6.3
        /// seconds.
        /// </summary>
        private async void _CloseInMS(int ms)
        {
          await Task.Delay(ms);
          var fadeOut = new DoubleAnimation(
              toValue: 0,
              duration: TimeSpan.FromMilliseconds(300));

          // Close runs only after the opacity animation finishes, so the fade is seen before the
          // window goes away.
          fadeOut.Completed += (s, _) => Close();
          this.BeginAnimation(OpacityProperty, fadeOut);
        }
    }
}
