using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using caffeine.Properties;

namespace caffeine.View {

  public partial class ConnectAccountControl {

    #region Constructor

    /// <summary>
    /// Creates a constrolled to manage and inform the user about an (optional)
    /// personal identity
    /// </summary>
    /// <param name="serviceName">
    /// The service the account will be connected to, used when informing the user
    /// </param>
    /// <param name="isConnectedFn">
    /// A function to invoke to determine if the account is connected
    /// </param>
    /// <param name="connectFn">
    /// A function to invoke to initiate pairing with the personal identity service
    /// </param>
    /// <param name="disconnectFn">
    /// A function to invoke to initiate removal of the associated persona
    /// </param>
    public ConnectAccountControl(
      string serviceName,
      Func<bool> isConnectedFn,
      Func<Task<bool>> connectFn, 
      Func<Task<bool>> disconnectFn) {

      _serviceName = serviceName;
      _isConnectedFn = isConnectedFn;
      _connectFn = connectFn;
      _disconnectFn = disconnectFn;

      this.InitializeComponent();

      Message.Text  = string.Format(
        Properties.Resources.TxtSocialConnectAccountMessage, _serviceName);

      ConnectButton.Content =
        string.Format(Properties.Resources.TxtSocialConnectAccountButtonText, _serviceName);
      Unloaded += ConnectAccountControl_Unloaded;
      // Shows the right panel for the state at construction, before any user action.
      SelectPanel();
    }

    #endregion // Constructor

    #region Event Handlers

    private void ConnectAccountControl_Unloaded(object sender, RoutedEventArgs e) {
      // Stops a pending poll when the control leaves the tree and clears the wait cursor it may
      // have set.
      _cancelTokenSource?.Cancel();
      _cancelTokenSource?.Dispose();
      Mouse.OverrideCursor = null;
      _cancelTokenSource = null;
    }

    #endregion // Event Handlers

    #region Implementation

    private readonly TimeSpan kCheckConnectionInterval = TimeSpan.FromSeconds(3);
    private void SelectPanel() {

      if (_isConnectedFn()) {
        ConnectAccountPanel.Visibility  = Visibility.Collapsed;
        DisconnectPanel.Visibility      = Visibility.Visible;
      }
      else {
        ConnectAccountPanel.Visibility  = Visibility.Visible;
        DisconnectPanel.Visibility      = Visibility.Collapsed;
      }
    }

    private void ConnectButton_Click(object sender, RoutedEventArgs e) {
      DoAccountAction(_connectFn, true);
    }

    private void DisconnectButton_Click(object sender, RoutedEventArgs e) {
      DoAccountAction(_disconnectFn, false);
    }

    /// <summary>
    /// Runs the connect or disconnect action, then polls every three seconds until the link state
    /// matches shouldConnect. The wait cursor and the disabled connect button stay in place for the
    /// whole wait.
    /// </summary>
    private async void DoAccountAction(
      Func<Task<bool>> action,
      bool shouldConnect) {

      Mouse.OverrideCursor = Cursors.Wait;
      ConnectButton.IsEnabled = false;

      // Cancels any earlier poll still running, so only the latest click can update the panels.
      _cancelTokenSource?.Cancel();
      _cancelTokenSource?.Dispose();
      // The local token keeps this call tied to its own source even after a later click or unload
      // replaces the field.
      var token = (_cancelTokenSource = new CancellationTokenSource()).Token;

      try {
        // A false result from the action skips polling, leaves the panels as they are and only
        // restores the cursor and button.
        if (await action()) {
          var connected = _isConnectedFn();
          // The loop has no upper bound and ends only when the state changes or the token is
          // cancelled.
          while (connected != shouldConnect) {
            await Task.Delay(kCheckConnectionInterval);
            // Checked after each delay so an unload or a newer click during the wait ends this
            // loop before it touches identities or the UI.
            if (token.IsCancellationRequested) {
              return;
            }
            await CaffeineUser.RefreshIdentities();
            connected = _isConnectedFn();
          }

          // A cancelled call must not switch panels, since the control may be unloaded or a newer
          // call owns the view.
          if (!token.IsCancellationRequested) {
            SelectPanel();
          }
        }
      }
      finally {
        // Runs on every exit, including the early return and any exception from the action or the
        // refresh.
        Mouse.OverrideCursor = null;
        ConnectButton.IsEnabled = true;
      }
    }

    #endregion // Implementation

    #region Data

    private CancellationTokenSource _cancelTokenSource;

    private readonly string           _serviceName;
    private readonly Func<bool>       _isConnectedFn;
    private readonly Func<Task<bool>> _connectFn;
    private readonly Func<Task<bool>> _disconnectFn;
    
    #endregion // Data
  }
}
