/*
 * Main window that shows one panel at a time in TabPanel, chosen by the selected tab Border. For
 * the ready-to-stream tab, the panel is the ready panel or the reaction panel, switched by the
 * static BroadcastManager online, offline and idle events. Window placement is restored from user
 * settings on Load and saved on Closing, except during a virtual minimize. A virtual minimize
 * swaps the live content for a bitmap snapshot shown in a viewbox. A static camera sink converts
 * raw frames to bitmaps and sets them on the UI thread.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace caffeine
{
    /// <summary>
    /// Interaction logic for CaffeineMainWindow.xaml
    /// </summary>
    public partial class CaffeineMainWindow : Window, IVirtualMinimizeWindow
    {
        /// <summary>
        /// Set by BeginVirtualMinimize and cleared by EndVirtualMinimize; while it is true, Closing
        /// does not write the window placement to settings.
        /// </summary>
        private bool _IsVirtualMinimizing { get; set; }

        /// <summary>
        /// Background of unselected tabs; TabButtonLeave and UpdateTabButton share this single
        /// brush instance.
        /// </summary>
        public static readonly SolidColorBrush kBrushGray = new SolidColorBrush(Color.FromArgb(255, 0x1a, 0x1a, 0x1a));
        /// <summary>
        /// Background of the selected tab.
        /// </summary>
        public static readonly SolidColorBrush kBrushCaffeineBlue = new SolidColorBrush(Color.FromArgb(255, 0x00, 0x00, 0xff));

        /// <summary>
        /// The ready, reaction, help and settings panels are created once and reused on every tab
        /// switch, so their state survives switching; Twitter and Facebook panels are built anew
        /// each time.
        /// </summary>
        private ReadyToStreamPanel _readyToStreamPanel = new ReadyToStreamPanel();
        private ReactionPanel _reactionPanel = new ReactionPanel();
        private HelpPanel _helpPanel = new HelpPanel();
        private SettingsPanel _settingsPanel = new SettingsPanel();

        /// <summary>
        /// Gets this window as Owner in Loaded, not in the constructor.
        /// </summary>
        public ViewerListWindow ViewerListWindow { get; } = new ViewerListWindow();

        /// <summary>
        /// Static, so it is shared by every instance; it starts at type initialization and is reset
        /// on each activation.
        /// </summary>
        public static DateTime ActivatedTime { get; private set; } = DateTime.Now;

        internal static DrawingImage CloseButtonHover { get; set; }
        internal static DrawingImage CloseButtonPress { get; set; }
        internal static DrawingImage CloseButtonRegular {get; set; }

        /// <summary>
        /// Loads the three close-button images once from application resources; FindResource throws
        /// if a key is missing, so the resources must exist before this type is first used.
        /// </summary>
        static CaffeineMainWindow()
        {
            CloseButtonHover    = (DrawingImage)(Application.Current.FindResource("close_hover"));
            CloseButtonPress    = (DrawingImage)(Application.Current.FindResource("close_press"));
            CloseButtonRegular  = (DrawingImage)(Application.Current.FindResource("close_reg"));
        }

        /// <summary>
        /// The Border of the selected tab; null until Loaded selects ReadyToStreamTab, and compared
        /// by reference against the named tabs.
        /// </summary>
        private Border CurrentTabButton
        {
            get;
            set;
        }

        /// <summary>
        /// True only while DragMove runs, so the mouse-up that ends a drag over a tab does not
        /// select that tab.
        /// </summary>
        private bool Moving
        {
            get;
            set;
        }

        /// <summary>
        /// Subscribes to static BroadcastManager events; Closing removes the Online and Offline
        /// handlers again.
        /// </summary>
        public CaffeineMainWindow()
        {
            InitializeComponent();
            BroadcastManager.Online += BroadcastManager_Online;
            BroadcastManager.Offline += BroadcastManager_Offline;
            BroadcastManager.StateMachineDidBecomeIdle += BroadcastManager_StateMachineDidBecomeIdle;
            _settingsPanel.SignOut += _settingsPanel_SignOut;
            Closing += CaffeineMainWindow_Closing;
            Loaded += CaffeineMainWindow_Loaded;
        }

        /// <summary>
        /// Tells the reusable reaction panel to recompute its instructions when a game hooks or
        /// closes, even if that panel is not displayed.
        /// </summary>
        public void GameDidHookOrClose()
        {
            if (_reactionPanel != null)
            {
                _reactionPanel.UpdateInstructionsVisibility();
            }
        }

        /// <summary>
        /// Swaps in the ready panel only when the ready tab is selected and the slot actually holds
        /// the reaction panel; the count check keeps RemoveAt(0) from throwing on an empty slot.
        /// </summary>
        private void BroadcastManager_StateMachineDidBecomeIdle(object sender)
        {
            // If they we on the Reaction panel and switched to idle, let's change over to the RTSPanel
            if (CurrentTabButton == ReadyToStreamTab && TabPanel.Children.Count > 0 && TabPanel.Children[0] == _reactionPanel)
            {
                TabPanel.Children.RemoveAt(0);
                TabPanel.Children.Add(_readyToStreamPanel);
            }
        }

        /// <summary>
        /// Selecting the ready tab here fills the panel slot before any saved placement is applied.
        /// </summary>
        private void CaffeineMainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            ViewerListWindow.Owner = this;
            UpdateTabButton(ReadyToStreamTab);
            if (Properties.Settings.Default.ShouldRestoreDimensions)
            {
                Left = Properties.Settings.Default.WindowLeft;
                Top = Properties.Settings.Default.WindowTop;
                Width = Properties.Settings.Default.WindowWidth;
                Height = Properties.Settings.Default.WindowHeight;
            }
        }

        /// <summary>
        /// Unlike the idle handler, this assumes the slot holds a child; RemoveAt(0) throws
        /// ArgumentOutOfRangeException if TabPanel is empty.
        /// </summary>
        private void BroadcastManager_Offline()
        {
            if (CurrentTabButton == ReadyToStreamTab)
            {
                TabPanel.Children.RemoveAt(0);
                TabPanel.Children.Add(_readyToStreamPanel);
            }
        }

        /// <summary>
        /// Same swap as Offline but to the reaction panel, again assuming one child is already in
        /// the slot.
        /// </summary>
        private void BroadcastManager_Online()
        {
            if (CurrentTabButton == ReadyToStreamTab)
            {
                TabPanel.Children.RemoveAt(0);
                TabPanel.Children.Add(_reactionPanel);
            }
        }

        /// <summary>
        /// Saves Left, Top, Width and Height and flags them for restore on the next Load, unless a
        /// virtual minimize is in progress.
        /// </summary>
        private void CaffeineMainWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            BroadcastManager.Online -= BroadcastManager_Online;
            BroadcastManager.Offline -= BroadcastManager_Offline;

            if (!_IsVirtualMinimizing)
            {
                Properties.Settings.Default.WindowLeft = Left;
                Properties.Settings.Default.WindowTop = Top;
                Properties.Settings.Default.WindowWidth = Width;
                Properties.Settings.Default.WindowHeight = Height;
                Properties.Settings.Default.ShouldRestoreDimensions = true;
                Properties.Settings.Default.Save();
            }

            // Need to eliminate the circular reference.
            CaffeineMainWindowController.MainWindow = null;
        }

        /// <summary>
        /// Closes the main window first and then signs out through the authentication singleton.
        /// </summary>
        private void _settingsPanel_SignOut(object sender, EventArgs e)
        {
            CaffeineMainWindowController.CloseMainWindow();
            AuthenticationManager.GetInstance().SignOut();
        }

        /// <summary>
        /// Marking the press handled stops it from bubbling further, while selection happens on
        /// mouse-up.
        /// </summary>
        private void TabButtonMouseDown(object sender, MouseButtonEventArgs e) { e.Handled = true; }

        /// <summary>
        /// Selects the clicked tab unless a window drag is in progress.
        /// </summary>
        private void TabButtonMouseUp(object sender, MouseButtonEventArgs e)
        {
            if (Moving)
            {
                // don't show the seleciton when we're trying to move the window
                return;
            }

            Border senderBorder = sender as Border;
            UIElement element = senderBorder.Child;
            UpdateTabButton(sender);
            e.Handled = true;
        }

        /// <summary>
        /// Only unselected tabs get the hover gray, so the selected tab keeps its blue.
        /// </summary>
        private void TabButtonEnter(object sender, MouseEventArgs e)
        {
            Border tab = sender as Border;
            if (tab != CurrentTabButton)
            {
                tab.Background = new SolidColorBrush(Color.FromArgb(255, 0x99, 0x99, 0x99));
            }
            e.Handled = true;
        }

        /// <summary>
        /// Restores blue or gray depending on whether the tab being left is the selected one.
        /// </summary>
        private void TabButtonLeave(object sender, MouseEventArgs e)
        {
            Border tab = sender as Border;
            if (tab == CurrentTabButton)
            {
                tab.Background = kBrushCaffeineBlue;
            }
            else
            {
                tab.Background = kBrushGray;
            }
            e.Handled = true;
        }

        /// <summary>
        /// Ignores non-Border senders and re-clicks on the selected tab; otherwise it recolors the
        /// old and new tabs, empties the single slot and adds the new tab's panel. Example: going
        /// from Help to the ready tab while not idle turns Help gray and the ready tab blue,
        /// removes the help panel and adds the reaction panel.
        /// </summary>
        private void UpdateTabButton(object sender)
        {
            Border senderBorder = sender as Border;
            if (senderBorder == null)
            {
                return;
            }

            if (senderBorder == CurrentTabButton)
            {
                // Don't change anything if a tab is tapped that is already selected
                return;
            }

            if (CurrentTabButton != null)
            {
                CurrentTabButton.Background = kBrushGray;
            }
            CurrentTabButton = senderBorder;
            CurrentTabButton.Background = kBrushCaffeineBlue;


            if (TabPanel.Children.Count > 0)
            {
                TabPanel.Children.RemoveAt(0);
            }

            if (CurrentTabButton == ReadyToStreamTab)
            {
                if (BroadcastManager.IsIdle)
                {
                    TabPanel.Children.Add(this._readyToStreamPanel);
                }
                else
                {
                    TabPanel.Children.Add(this._reactionPanel);
                }
            }
            else if (CurrentTabButton == TwitterTab)
            {
                TabPanel.Children.Add(new TwitterPanel());
            }
            else if (CurrentTabButton == FacebookTab)
            {
                TabPanel.Children.Add(new FacebookPanel());
            }
            else if (CurrentTabButton == HelpTab)
            {
                TabPanel.Children.Add(this._helpPanel);
            }
            else if (CurrentTabButton == SettingsTab)
            {
                TabPanel.Children.Add(this._settingsPanel);
            }

        }

        /// <summary>
        /// Puts any control into the slot without changing the selected tab, so the next tab switch
        /// or broadcast event replaces it.
        /// </summary>
        public void ReplaceCurrentTabPanelContent(UserControl control)
        {
            if (TabPanel.Children.Count > 0)
            {
                TabPanel.Children.RemoveAt(0);
            }

            TabPanel.Children.Add(control);
        }

        /// <summary>
        /// A fresh SettingsPanel lets it reread state; its SignOut is subscribed like the field
        /// instance's.
        /// </summary>
        public void RefreshSettingsTabPanel()
        {
            if (TabPanel.Children.Count > 0 && CurrentTabButton == SettingsTab)
            {
                TabPanel.Children.RemoveAt(0);
                SettingsPanel refreshedPanel = new SettingsPanel();
                refreshedPanel.SignOut += _settingsPanel_SignOut;
                TabPanel.Children.Add(refreshedPanel);
            }
        }

        private void CloseButton_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            CaffeineMainWindowController.CloseMainWindow();
        }
        private void CloseButton_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            CloseButtonImg.Source = CloseButtonPress;
        }
        private void CloseButton_MouseLeave(object sender, MouseEventArgs e)
        {
            CloseButtonImg.Source = CloseButtonRegular;
        }

        private void CloseButton_MouseEnter(object sender, MouseEventArgs e)
        {
            CloseButtonImg.Source = CloseButtonHover;
        }

        /// <summary>
        /// When maximized, a press only restores the normal state and starts no drag on that press.
        /// </summary>
        private void DragCanvas_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (WindowState == WindowState.Maximized)
            {
                WindowState = WindowState.Normal;
                return;
            }

            Moving = true;
            // DragMove blocks until the mouse button is released, so Moving stays true for the
            // whole drag.
            DragMove();
            this.Moving = false;
            e.Handled = true;
        }

        /// <summary>
        /// Conversion runs on the caller's thread and only the Source assignment is queued at
        /// Render priority; a null bitmap drops the frame.
        /// </summary>
        static public void WPFCameraSink(Image camera, IntPtr data, UInt32 byteCount, UInt32 format, UInt32 width, UInt32 height, UInt64 timestamp, IntPtr context)
        {
            BitmapSource result = ImageUtilities.CreateBitmapSource(data, (int)byteCount, (int)width, (int)height, (CaffeineVideoFormat)format);
            if (result != null)
            {
                Application.Current.Dispatcher.BeginInvoke(
                    new Action(() => { camera.Source = result; }),
                    System.Windows.Threading.DispatcherPriority.Render,
                    null);
            }
        }

        /// <summary>
        /// Updates the static ActivatedTime on each activation.
        /// </summary>
        private void Window_Activated(object sender, EventArgs e)
        {
            ActivatedTime = DateTime.Now;
        }

        /// <summary>
        /// Renders borderContent at its current actual size and 96 DPI into a bitmap shown by
        /// viewboxResizer, then hides the live content; the int cast truncates, so an actual width
        /// of 800.6 gives an 800-pixel bitmap.
        /// </summary>
        public void BeginVirtualMinimize()
        {
            _IsVirtualMinimizing = true;

            var rtb = new RenderTargetBitmap((int)borderContent.ActualWidth, (int)borderContent.ActualHeight, 96, 96, PixelFormats.Pbgra32);
            rtb.Render(borderContent);
            imageResizer.Source = rtb;

            viewboxResizer.Visibility = Visibility.Visible;
            // Hidden, not Collapsed, keeps the content's layout size while the snapshot is shown.
            borderContent.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Restores the live content and hides the snapshot before clearing the flag that Closing
        /// checks.
        /// </summary>
        public void EndVirtualMinimize()
        {
            viewboxResizer.Visibility = Visibility.Hidden;
            borderContent.Visibility = Visibility.Visible;

            _IsVirtualMinimizing = false;
        }
    } // class
} // namespace
