/*
 * Builds short-lived WPF windows that each hold one message card. It renders the card to raw
 * pixels, copies them into a named shared memory map, and then tells the broadcast DLL, through
 * BroadcastDll, which kind of overlay a game should show. Every public entry point hands a filler
 * method to RenderInstruction, which runs it on the UI thread while holding the game's lock and
 * closes the window afterwards. Each filler adds one control to ContentContainer, shows the window
 * so the control is laid out, calls WriteMessage, and only then sends its DLL notification, so the
 * new pixels are already in the map. The map is opened on the first write, kept in a static field
 * shared by all windows, and disposed when the application exits.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.IO.MemoryMappedFiles;

namespace caffeine
{
    public partial class InstructionOverlayWindow : Window
    {
        /// <summary>
        /// Fills a fresh window for a game and notifies the DLL; RenderInstruction owns the window
        /// and closes it once the callback returns.
        /// </summary>
        public delegate void InstructionOverlayFn(InstructionOverlayWindow w, InjectedGame game);

        /// <summary>
        /// Shared by every window. WriteMessage opens it lazily, and Current_Exit resets it to null
        /// so a later write reopens it.
        /// </summary>
        static MemoryMappedFile _memmap = null;

        /// <summary>
        /// Icons resolved once from application resources. The casts throw if a key is missing or
        /// is not a DrawingImage, so Application.Current and its resources must exist when the type
        /// is first used.
        /// </summary>
        static ImageSource _defaultImage;
        static ImageSource _onlineImage;
        static ImageSource _offlineImage;
        static ImageSource _warningImage;

        /// <summary>
        /// Number of bytes that WriteMessage copies from the start of the rendered pixel buffer
        /// into the map on each write.
        /// </summary>
        const uint kInstructionsOverlaySize = 168000;

        static InstructionOverlayWindow()
        {
            _defaultImage = (DrawingImage) Application.Current.FindResource("logo");
            _onlineImage = (DrawingImage) Application.Current.FindResource("live_rect");
            _offlineImage = (DrawingImage) Application.Current.FindResource("popover_done");
            _warningImage = (DrawingImage) Application.Current.FindResource("warning");
        }

        /// <summary>
        /// Does nothing when either argument is null. Dispatcher.Invoke is synchronous, so the
        /// caller waits until the overlay is written and the DLL notified. Locking the game
        /// serialises overlays for the same game.
        /// </summary>
        public static void RenderInstruction(InstructionOverlayFn fn, InjectedGame g)
        {
            if (g == null || fn == null) { return; }
            _InvokeMain(() =>
            {
                var w = new InstructionOverlayWindow();
                lock (g)
                {
                    fn(w, g);
                }
                // The pixels are already in the map at this point, so the window is only needed
                // while the callback runs.
                w.Close();
            });
        }

        public static void PreparingStream(InjectedGame g)
        {
            RenderInstruction(_PreparingStream, g);
        }

        /// <summary>
        /// Uses the signed-in user's avatar instead of a fixed icon, and blanks the settings line
        /// so only the two message lines are drawn.
        /// </summary>
        static void _PreparingStream(InstructionOverlayWindow w, InjectedGame g) {
            var mo = new MessageOverlay(CaffeineUser.User.AvatarUrl);
            mo.MessageText.Text = Properties.Resources.StartingYourStream;
            mo.SubText.Text = Properties.Resources.StartingYourStreamSubText;
            mo.SettingsText.Text = string.Empty;

            w.ContentContainer.Children.Add(mo);
            // Showing the window lays the overlay out, which gives it the RenderSize that
            // WriteMessage measures and renders from.
            w.Show();

            w.WriteMessage();

            // The preparing state is reported with the same warning notification used for failures
            // and notices below.
            BroadcastDll.BroadcastWarning(g.Handle);
        }

        /// <summary>
        /// Runs the action on the application's UI thread, where WPF controls must be created;
        /// Invoke blocks until the action finishes.
        /// </summary>
        static void _InvokeMain(System.Action action)
        {
            Application.Current.Dispatcher.Invoke(action);
        }

        public static void ReadyToBroadcast(InjectedGame g)
        {
            RenderInstruction(_ReadyToBroadcast, g);
        }

        /// <summary>
        /// Prompts the user to stream the current game, with the settings line showing the settings
        /// hot key text.
        /// </summary>
        static void _ReadyToBroadcast(InstructionOverlayWindow window, InjectedGame g) {
            var mo = new MessageOverlay(CaffeineUser.User.AvatarUrl);
            mo.MessageText.Text = Properties.Resources.StreamThisGameMessage;
            mo.SubText.Text = Properties.Resources.StreamThisGameSubText;
            mo.SettingsText.Text = Properties.Resources.SettingsHotKey;

            window.ContentContainer.Children.Add(mo);
            window.Show();

            window.WriteMessage();

            BroadcastDll.BroadcastReadyToStream(g.Handle);
        }

        public static void Online(InjectedGame g)
        {
            RenderInstruction(_Online, g);
        }

        static void _Online(InstructionOverlayWindow window, InjectedGame game)
        {
            if (game == null) { return; }
            var mo = new MessageOverlay(CaffeineUser.User.AvatarUrl);
            mo.MessageText.Text = Properties.Resources.OnlineMessage;
            // The sub-text is the channel address built from the user's name; for example, a user
            // named sam gives CAFFEINE.tv/sam.
            mo.SubText.Text = "CAFFEINE.tv/" + CaffeineUser.User.username;
            mo.SettingsText.Text = Properties.Resources.OnlineSettingsText;

            window.ContentContainer.Children.Add(mo);
            window.Show();

            window.WriteMessage();

            BroadcastDll.BroadcastOnline(game.Handle);
        }

        public static void GameAdded(InjectedGame game)
        {
            RenderInstruction(_GameAdded, game);
        }

        /// <summary>
        /// Shows the online icon instead of the avatar, yet sends the same online notification as
        /// _Online.
        /// </summary>
        public static void _GameAdded(InstructionOverlayWindow window, InjectedGame game)
        {
            var mo = new MessageOverlay(_onlineImage);
            mo.MessageText.Text = Properties.Resources.GameAddedMessage;
            mo.SubText.Text = Properties.Resources.GameAddedSubText;
            mo.SettingsText.Text = string.Empty;

            window.ContentContainer.Children.Add(mo);
            window.Show();

            window.WriteMessage();

            BroadcastDll.BroadcastOnline(game.Handle);
        }

        public static void SoftwareUpdateNotification(InjectedGame g, Version version)
        {
            // The lambda ignores its second parameter and captures g and version, which adapts the
            // three-argument filler to InstructionOverlayFn.
            RenderInstruction((InstructionOverlayWindow window, InjectedGame _) => {
                _SoftwareUpdateNotification(window, g, version);
            }, g);
        }

        static void _SoftwareUpdateNotification(InstructionOverlayWindow window, InjectedGame game, Version version)
        {
            var overlay = new MessageOverlay(_warningImage);
            overlay.MessageText.Text = Properties.Resources.UpdateAvailable;
            // With version 2.1, the sub-text is the window title, then 2.1, then the
            // required-to-stream text, separated by spaces.
            overlay.SubText.Text = $"{Properties.Resources.WindowTitle} {version} {Properties.Resources.RequiredToStream}";
            overlay.SettingsText.Text = $"{Properties.Resources.DownloadCaffeine} {version}";
            window.ContentContainer.Children.Add(overlay);
            window.Show();

            window.WriteMessage();
            BroadcastDll.BroadcastWarning(game.Handle);
        }

        public static void MaintenanceMode(InjectedGame g, Boolean isInMaintenance)
        {
            // Uses the same adapter pattern as the update notification, capturing the maintenance
            // flag instead of a version.
            RenderInstruction((InstructionOverlayWindow window, InjectedGame _) => {
                _MaintenanceMode(window, g, isInMaintenance);
            }, g);
        }

        static void _MaintenanceMode(InstructionOverlayWindow window, InjectedGame game, bool isInMaintenance)
        {
            ImageSource image;
            string title;
            string message;

            // True shows the warning icon with the maintenance title and message. False shows the
            // default logo with the maintenance-over texts.
            if (isInMaintenance) {
                image = _warningImage;
                title = Properties.Resources.MaintenanceModeTitle;
                message = Properties.Resources.MaintenanceModeMessage;
            }
            else {
                image = _defaultImage;
                title = Properties.Resources.MaintenanceModeOverTitle;
                message = Properties.Resources.MaintenanceModeOverMessage;
            }
            
            var overlay = new MessageOverlay(image);
            overlay.MessageText.Text = title;

            overlay.SubText.Text = message;
            overlay.SettingsText.Text = "";
            window.ContentContainer.Children.Add(overlay);
            window.Show();

            window.WriteMessage();
            // ReactionWindowSource is given a three-second deferral between writing the pixels and
            // sending the warning.
            ReactionWindowSource.Defer(TimeSpan.FromSeconds(3));
            BroadcastDll.BroadcastWarning(game.Handle);
        }

        public static void UnsupportedAspectRatio(InjectedGame g)
        {
            RenderInstruction(_UnsupportedAspectRatio, g);
        }

        static void _UnsupportedAspectRatio(InstructionOverlayWindow window, InjectedGame game)
        {
            var overlay = new MessageOverlay(_warningImage);
            overlay.MessageText.Text = Properties.Resources.UnsupportedAspectRatio;

            overlay.SubText.Text = Properties.Resources.UnsupportedAspectRatioSubText;
            overlay.SettingsText.Text = Properties.Resources.UnsupportedAspectRatioSettingsText;
            window.ContentContainer.Children.Add(overlay);
            window.Show();

            window.WriteMessage();
            // Passes the game's name to Megaman before the DLL is told to show the warning.
            Megaman.UnsupportedAspectRatio(game.Name);
            BroadcastDll.BroadcastWarning(game.Handle);
        }

        public static void AVDevicesNotSet(InjectedGame g)
        {
            RenderInstruction(_AVDevicesNotSet, g);
        }

        static void _AVDevicesNotSet(InstructionOverlayWindow window, InjectedGame g)
        {
            if (g == null) { return; }
            var overlay = new MessageOverlay(_warningImage);
            overlay.MessageText.Text = Properties.Resources.NoAVDevicesMessageText;
            overlay.SubText.Text = Properties.Resources.NoAVDevicesSubText;
            overlay.SettingsText.Text = Properties.Resources.SettingsHotKey;
            window.ContentContainer.Children.Add(overlay);
            window.Show();

            window.WriteMessage();

            BroadcastDll.BroadcastWarning(g.Handle);
        }

        /// <summary>
        /// Returns before any UI work when g is null. Each text falls back on its own: a null or
        /// empty message or subtext takes the resource default, while an empty settingsText leaves
        /// the settings line blank.
        /// </summary>
        public static void BroadcastFailed(InjectedGame g, string message = "", string subtext = "", string settingsText = "")
        {
            if (g == null) { return; }

            RenderInstruction((InstructionOverlayWindow window, InjectedGame game) => {
                var overlay = new MessageOverlay(_warningImage);
                overlay.MessageText.Text = string.IsNullOrEmpty(message) ? Properties.Resources.FailedBroadcastTitle : message;

                overlay.SubText.Text = string.IsNullOrEmpty(subtext) ? Properties.Resources.FailedBroadcastMessage : subtext;
                // A null settingsText also becomes string.Empty here, because IsNullOrEmpty covers
                // both cases.
                overlay.SettingsText.Text = string.IsNullOrEmpty(settingsText) ? string.Empty : settingsText;
                window.ContentContainer.Children.Add(overlay);
                window.Show();

                window.WriteMessage();

                BroadcastDll.BroadcastWarning(g.Handle);
            }, g);
        }

        public static void Offline(InjectedGame g)
        {
            RenderInstruction(_Offline, g);
        }

        /// <summary>
        /// Shows the offline icon and sends BroadcastOffline, the only filler here that uses that
        /// notification.
        /// </summary>
        public static void _Offline(InstructionOverlayWindow window, InjectedGame g)
        {
            if (g == null) { return; }
            var overlay = new MessageOverlay(_offlineImage);
            overlay.MessageText.Text = Properties.Resources.OfflineMessage;

            overlay.SubText.Text = Properties.Resources.OfflineSubText;
            overlay.SettingsText.Text = Properties.Resources.SettingsHotKey;
            window.ContentContainer.Children.Add(overlay);
            window.Show();

            window.WriteMessage();

            BroadcastDll.BroadcastOffline(g.Handle);
        }

        /// <summary>
        /// The reaction overlay: the broadcast's viewer count, how many messages were hidden since
        /// the overlay was last open, and the message, if any. An open overlay is told that it is
        /// ready; to a closed one the message pops up.
        /// </summary>
        public static void ReactionOverlay(InjectedGame g, IOverlayMessage message, int hiddenMessages, bool open)
        {
            RenderInstruction((InstructionOverlayWindow window, InjectedGame game) => {
                // The viewer count always comes first in the stack. Hidden-message and message
                // rows are added only when present, so with zero hidden messages and a null
                // message the card holds only the count.
                var panel = new StackPanel();
                var viewers = new ViewerCountPanel();
                viewers.SetViewerCount(BroadcastManager.Broadcast.ViewerList.TotalViewerCount);
                panel.Children.Add(viewers);
                if (hiddenMessages > 0) { panel.Children.Add(new HiddenMessagesPanel(hiddenMessages)); }
                if (message != null) { panel.Children.Add(message.BuildOverlayControl()); }
                // Wrapped in a UserControl because WriteMessage only renders a first child of that
                // type.
                window.ContentContainer.Children.Add(new UserControl { Content = panel });
                window.Show();

                window.WriteMessage();

                // An open overlay is reported to the game object. A closed one is reported to the
                // DLL by process id rather than by game handle.
                if (open) { game.OverlayReady(); }
                else { BroadcastDll.BroadcastMessage((uint)game.Process.Id); }
            }, g);
        }

        public InstructionOverlayWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Renders the first child, when it is a UserControl, to 32-bit pixels and copies them
        /// into the shared map. With no map given, it opens the named shared map once and caches it
        /// in _memmap. If the map cannot be opened, it logs and returns, and retries on the next
        /// call.
        /// </summary>
        public void WriteMessage(MemoryMappedFile map = null)
        {
            if (ContentContainer.Children.Count > 0)
            {
                if (ContentContainer.Children[0] is UserControl mo)
                { 
                    // Clearing the explicit Width and Height lets the control size itself to its
                    // content before Measure and Arrange.
                    mo.Width = Double.NaN;
                    mo.Height = Double.NaN;

                    // RenderSize comes from the layout done when the window was shown. Measuring
                    // and arranging at that size fixes ActualWidth and ActualHeight for the
                    // bitmap.
                    Size size = mo.RenderSize;
                    mo.Measure(size);
                    mo.Arrange(new Rect(size));

                    Log.Debug($"IMAGE IS {size}");

                    // At 96 DPI, one device-independent unit is one pixel, so the bitmap is
                    // ActualWidth by ActualHeight pixels. The casts drop fractions, so 200.7
                    // becomes 200.
                    System.Windows.Media.Imaging.RenderTargetBitmap rtb = new RenderTargetBitmap((int) mo.ActualWidth, 
                        (int) mo.ActualHeight, 96, 96, PixelFormats.Default);
                    rtb.Render(mo);
                    // The rendered frame is round-tripped through PNG and decoded into a
                    // BitmapImage, whose pixels are then copied out.
                    PngBitmapEncoder encoder = new PngBitmapEncoder();

                    encoder.Frames.Add(BitmapFrame.Create(rtb));

                    using (var ms = new MemoryStream())
                    {
                        encoder.Save(ms);
                        ms.Seek(0, SeekOrigin.Begin);

                        BitmapImage bmp = new BitmapImage();
                        bmp.BeginInit();
                        // OnLoad decodes the whole image during EndInit, before the MemoryStream
                        // is disposed at the end of the using block.
                        bmp.CacheOption = BitmapCacheOption.OnLoad;
                        bmp.StreamSource = ms;
                        bmp.EndInit();

                        // Uses four bytes per pixel, so a 200 by 50 image gives an 800-byte stride
                        // and a 40000-byte buffer, with rows stored top to bottom.
                        int stride = (int) bmp.Width * 4;   // 32bit pixels
                        byte[] pixelData = new byte[stride * (int) bmp.Height];
                        bmp.CopyPixels(pixelData, stride, 0);

                        // A map passed in by the caller is used as given and is not cached here.
                        if (map == null) {
                            if (_memmap == null)
                            {
                                try
                                {
                                    _memmap = MemoryMappedFile.OpenExisting(
                                        "caffeine_instructions_memory",
                                        MemoryMappedFileRights.Write
                                    );

                                    // The exit handler is subscribed once, when the map is first
                                    // opened. Invoke runs directly when already on the UI thread,
                                    // as it is when called from RenderInstruction.
                                    Application.Current.Dispatcher.Invoke(() =>
                                    {
                                        Application.Current.Exit += Current_Exit;
                                    });
                                }
                                catch (Exception e)
                                {
                                    // On failure _memmap stays null, so the next call tries to
                                    // open the map again, and nothing is written this time.
                                    Log.Error($"Unable to open memory map for overlay, overlay will not be displayed [{e.Message}].");
                                    return;
                                }
                            }

                            map = _memmap;
                        }

                        var accessor = map.CreateViewAccessor();
                        // Copies kInstructionsOverlaySize bytes of the buffer to offset 0 of a
                        // view over the whole map.
                        accessor.WriteArray(0, pixelData, 0, (int) kInstructionsOverlaySize);
                    }
                }
            }
        }

        static void Current_Exit(object sender, ExitEventArgs e)
        {
            // Nulling after disposal lets a later WriteMessage open the map again.
            if (_memmap != null)
            {
                _memmap.Dispose();
                _memmap = null;
            }
        }
    }
}
