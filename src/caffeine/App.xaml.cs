using System;
using System.IO;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;

namespace caffeine
{
    /// <summary>
    /// The application: logging into the native library, the hidden utility window, the capture
    /// devices, then sign-in through solrarel.WindowController.Start. It owns the cancellation token
    /// every background task links to, the tray icon and the shutdown.
    /// </summary>
    public partial class App : Application
    {
        public static App CurrentApp => (App)Current;

        public static string LogDirectory { get; } = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "caffeine", "logs");

        public static string Version { get; } = Assembly.GetExecutingAssembly().GetName().Version.ToString();

        private readonly CancellationTokenSource _cts = new CancellationTokenSource();
        private bool _shuttingDown;
        private System.Windows.Forms.NotifyIcon _trayIcon;
        private UtilityWindow _utilityWindow;

        /// <summary>
        /// None once shutdown has begun, which callers read as "start no new work".
        /// </summary>
        public CancellationToken ApplicationCancellationToken => _shuttingDown ? CancellationToken.None : _cts.Token;

        public static bool CheckInternetConnection()
        {
            return NetworkInterface.GetIsNetworkAvailable();
        }

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            AppArgs.Parse(e.Args, LogDirectory);
            Directory.CreateDirectory(LogDirectory);
            BroadcastDll.EstablishLoggingMailSlots();
            BroadcastDll.BroadcastAddFileLogSink(BroadcastDll.LogSeverity.Info, Path.Combine(LogDirectory, "caffeine.log"), BroadcastDll.LogSeverity.Error);
            Log.Info($"Starting version {Version}");

            _utilityWindow = new UtilityWindow();
            _utilityWindow.Show();
            AudioVisualDevices.Initialize();
            solrarel.WindowController.Start();
        }

        /// <summary>
        /// After sign-in: load the supported games the start-up checks wait for.
        /// </summary>
        public void InitializeClient()
        {
            ApplicationMonitor.Start();
        }

        /// <summary>
        /// After a broadcast is reset: hand the broadcast's log in.
        /// </summary>
        public void ResetClient()
        {
            Log.RotateLogFile();
        }

        public void CreateSystemTrayIcon()
        {
            Dispatcher.Invoke(() =>
            {
                if (_trayIcon != null) return;
                _trayIcon = new System.Windows.Forms.NotifyIcon
                {
                    Icon = System.Drawing.SystemIcons.Application,
                    Text = "Caffeine",
                    Visible = true,
                    ContextMenuStrip = new System.Windows.Forms.ContextMenuStrip()
                };
                _trayIcon.ContextMenuStrip.Items.Add("Open", null, (s, a) => CaffeineMainWindowController.ShowMainWindow());
                _trayIcon.ContextMenuStrip.Items.Add("Quit", null, (s, a) => StartShutdownSequence());
                _trayIcon.DoubleClick += (s, a) => CaffeineMainWindowController.ShowMainWindow();
            });
        }

        public void RemoveSystemTrayIcon()
        {
            Dispatcher.Invoke(() =>
            {
                if (_trayIcon == null) return;
                _trayIcon.Visible = false;
                _trayIcon.Dispose();
                _trayIcon = null;
            });
        }

        /// <summary>
        /// Cancels the application token at once, then after the delay (time to read a
        /// message) stops the broadcast, the threads and the devices and exits.
        /// </summary>
        public async void StartShutdownSequence(TimeSpan? delay = null)
        {
            if (_shuttingDown) return;
            _shuttingDown = true;
            _cts.Cancel();
            await Task.Delay(delay ?? TimeSpan.Zero);
            Dispatcher.Invoke(() =>
            {
                if (!BroadcastManager.IsIdle)
                {
                    BroadcastManager.StopBroadcast();
                }
                ThreadUtilities.TerminateApplicationThreads();
                AudioVisualDevices.Shutdown();
                RemoveSystemTrayIcon();
                _utilityWindow?.Close();
                BroadcastDll.TerminateLoggingMailSlots();
                Shutdown();
            });
        }
    }
}
