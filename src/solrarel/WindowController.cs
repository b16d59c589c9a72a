/*
 * Chooses which windows and notifications appear after authentication. Start asks the
 * authentication manager to authenticate. FirstLaunchFlow and RelaunchFlow initialize the client
 * and run async flows that check the account and the supported-games list before showing the main
 * window or a ready notification, and then start uploads. An unverified email on first launch
 * signs the user out but keeps the address and an authorized HttpClient in static fields, which
 * ShowSignIn reads to offer a resend of the verification.
 */
using System;
using caffeine;
using Properties = caffeine.Properties;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Interop;
using System.Net.Http;

namespace solrarel
{
    /// <summary>
    /// This class manages which windows are shown. 
    /// </summary>
    class WindowController
  {
    /// <summary>
    /// Delay passed to the shutdown sequence after a blocking warning.
    /// </summary>
    static readonly TimeSpan kShutdownMessageDelay = TimeSpan.FromSeconds(3);
    static AuthenticationWindow _authenticationWindow;

    static string _resendAddress;
    static HttpClient _resendClient;

    #region WindowFlow

    public static void Start()
    {
      AuthenticationManager.GetInstance().Authenticate(null, null);
    }

    public static void FirstLaunchFlow()
    {
      App.CurrentApp.InitializeClient();
      _FirstLaunchFlow();
    }

    public static void RelaunchFlow()
    {
      App.CurrentApp.InitializeClient();
      _ReLaunchFlow();
    }

    internal static async Task<bool> CheckGamesList() 
    {
      // Both flows await this same InitializationTask; false means the list could not be loaded.
      var ok = await ApplicationMonitor.InitializationTask;
      if (!ok) 
      {
        Log.Info("Supported games list is unavailable");
        NotificationWindow.Warning(Properties.Resources.NoGamesListTitle, Properties.Resources.NoGamesListMessage, 
          Properties.Resources.NoGamesListInstruction, action: null, autoDismiss: true);
      }
      return ok;
    }

    internal static async void _FirstLaunchFlow()
    {
      if (!CaffeineUser.User.isEmailVerified)
      {
        Log.Info("Email not verified");
        // Stored before SignOut so that ShowSignIn, coming from the Authenticated state, can offer
        // a resend.
        _resendAddress = CaffeineUser.User.email;
        _resendClient = HttpUtilities.GetAuthorizedHttpClient(); // Reuse the authenticated client, before we log out
        AuthenticationManager.GetInstance().SignOut();
        return; // We return here as we've already transitioned to the appropriate state
      }
      else
      {
        // A verified user clears the resend state and disposes any client kept from an earlier
        // unverified sign-in.
        _resendAddress = null;
        _resendClient?.Dispose();
        _resendClient = null;
      }

      // Deny access if user can't broadcast
      if (!CaffeineUser.User.canBroadcast)
      {
        Log.Info("User cannot broadcast");
        // Clicking the warning opens a web page in the browser; meanwhile the user is signed out,
        // and shutdown starts with a 3-second delay.
        NotificationWindow.Warning(Properties.Resources.EntertainerOnlyTitle, Properties.Resources.EnterntainerOnlyMessage,
          Properties.Resources.EntertainerOnlyInstruction,
          action: delegate()
          {
            Log.Info("User clicked cannot broadcast link.");
            HttpUtilities.LaunchBrowser("https://www.streamhost.example/golive");
          },
          autoDismiss: true);
        AuthenticationManager.GetInstance().SignOut();
        (App.Current as App).StartShutdownSequence(delay: kShutdownMessageDelay);
        return;
      }

      // The games-list check comes after the account checks, so blocked accounts shut down without
      // waiting for it.
      if (!await CheckGamesList())
      {
        (App.Current as App).StartShutdownSequence(delay: kShutdownMessageDelay);
        return;
      }
      CaffeineMainWindowController.ShowMainWindow();
      _Uploads();
    }

    internal static async void _ReLaunchFlow()
    {
      if (!await CheckGamesList())
      {
        (App.Current as App).StartShutdownSequence(delay: kShutdownMessageDelay);
        return;
      }
      // The main window opens when the ShowWindow argument is set or when no camera or no valid
      // microphone is selected; otherwise only the ready notification appears.
      if(AppArgs.ShowWindow)
      {
        CaffeineMainWindowController.ShowMainWindow();
        _Uploads();
      }
      else if ((AudioVisualDevices.SelectedCameraName == AudioVisualDevices.NoCameraSelected) ||
          (!AudioVisualDevices.IsSelectedMicValid()))
      {
        CaffeineMainWindowController.ShowMainWindow();
        _Uploads();
      }
      else
      {
        NotificationWindow.ReadyToBroadcastNotification();
        _Uploads();
      }

    }

    internal static void _Uploads()
    {
      // Both calls are started without being awaited, so the flow does not wait on the uploads.
      if (!AppConfig.SharedInstance.DisableLogUpload)
      {
        // upload settings but don't block on it. 
        SystemInfo.GatherSystemDataAsync();
        // we upload our logs right away too. 
        Log.UploadLogFileAsync(logFilename: "solrarel_upload.log");
      }
    }

    #endregion // WindowFlow

    internal static void ShowSignIn(AuthenticationState fromState)
    {
      // Sign-in is marked as failed when the previous state was Authenticating.
      var wasFailed = fromState == AuthenticationState.Authenticating;
      var wasAuthenticated = fromState == AuthenticationState.Authenticated;

      // Invoke moves window creation onto the UI thread, so ShowSignIn may be called from any
      // thread.
      Application.Current.Dispatcher.Invoke(new Action(delegate()
      {
        _authenticationWindow = new AuthenticationWindow(wasFailed);
        _authenticationWindow.Show();
        if (wasAuthenticated && !string.IsNullOrEmpty(_resendAddress))
        {
          _authenticationWindow.ShowResendVerification(_resendAddress, _resendClient);
        }
      }));
    }

    internal static void ShowOTP(string username, string password, bool wasFailed)
    {
      // Unlike ShowSignIn, this creates the window on the calling thread.
      var otpWindow = new OTPWindow(username, password, wasFailed);
      otpWindow.Show();
    }
  }
}
