using solrarel;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace caffeine {
    using AuthenticationStateMachine = StateMachine<AuthenticationState, AuthenticationEvent, Dictionary<string, string>>;
    /// <summary>
    /// Singleton that drives sign-in through a state machine. Async work returns its result by
    /// posting OperationSucceded or OperationFailed events back into the machine.
    /// </summary>
    public class AuthenticationManager {
        private AuthenticationStateMachine _stateMachine = new AuthenticationStateMachine("Auth", AuthenticationState.Uninitialized, true);

        private static Once _once = new Once();
        private static readonly AuthenticationManager _singleton = new AuthenticationManager();

        private AuthenticationManager() {
            _stateMachine.RegisterStateTransitionHandler(AuthenticationState.Uninitialized, AuthenticationEvent.Initialize, _InitializeStateMachine);
            // Any state that gets OperationSucceded moves to Authenticated, whether it came from
            // sign-in or token refresh.
            _stateMachine.RegisterDefaultStateTransition(AuthenticationEvent.OperationSucceded, AuthenticationState.Authenticated);
            _stateMachine.RegisterDefaultStateTransitionHandler(AuthenticationEvent.OperationFailed, _OperationFailed);
            _stateMachine.RegisterStateTransitionHandler(AuthenticationState.Authenticated, AuthenticationEvent.TokenRefresh, _TokenRefresh);
            _stateMachine.RegisterStateTransitionHandler(AuthenticationState.Authenticated, AuthenticationEvent.TokenFailure, _TokenFailure);
            _stateMachine.RegisterStateTransitionHandler(AuthenticationState.NotAuthenticated, AuthenticationEvent.Authenticate, _Authenticate);
            _stateMachine.RegisterStateTransitionHandler(AuthenticationState.EnteringOTP, AuthenticationEvent.Authenticate, _Authenticate);
            _stateMachine.RegisterStateTransitionHandler(AuthenticationState.Authenticating, AuthenticationEvent.OTPRequired, _GetOTP);
            // A failure while entering an OTP opens the OTP prompt again as a retry.
            _stateMachine.RegisterStateTransitionHandler(AuthenticationState.EnteringOTP, AuthenticationEvent.OperationFailed, _GetOTP);
            _stateMachine.RegisterDefaultStateTransitionHandler(AuthenticationEvent.SignOut, _SignOut);


            _stateMachine.RegisterNotificationHandlerForState(AuthenticationState.NotAuthenticated, _NotAuthenticated);
            _stateMachine.RegisterNotificationHandlerForState(AuthenticationState.Authenticated, _Authenticated);
        }

        /// <summary>
        /// Returns null when the username or password is blank. _Authenticate then falls back to
        /// NotAuthenticated.
        /// </summary>
        private Dictionary<string, string> authEventDict(string username, string password, string otp = null) {
            if (string.IsNullOrWhiteSpace(username) || string.IsNullOrWhiteSpace(password)) {
                Log.Debug("Trying to authenticate with missing username or password");
                return null;
            }
            var dict = new Dictionary<string, string>() {
                ["__username__"] = username,
                ["__password__"] = password
            };
            if (!string.IsNullOrWhiteSpace(otp)) {
                dict["__otp__"] = otp;
            }
            return dict;
        }

        public void Authenticate(string username, string password, string otp = null) {
            // The first call only initializes the machine and ignores the credentials. It either
            // refreshes the saved token or shows sign-in.
            if (_stateMachine.CurrentState == AuthenticationState.Uninitialized) {
                _stateMachine.ProcessEvent(AuthenticationEvent.Initialize);
            } else {
                _stateMachine.ProcessEvent(AuthenticationEvent.Authenticate, authEventDict(username, password, otp));
            }
        }
        public void SignOut() {
            _stateMachine.ProcessEvent(AuthenticationEvent.SignOut);
        }
        public void RefreshTokens() {
            _stateMachine.ProcessEvent(AuthenticationEvent.TokenRefresh);
        }

        private bool FirstAuth { get; set; }

        private AuthenticationState _SignOut(AuthenticationEvent evt, Dictionary<string, string> options) {
            // The refresh token is cleared and saved first so that a restart does not sign back in
            // automatically.
            Properties.Settings.Default.RefreshToken = string.Empty;
            CaffeineUser.SignOut();
            Properties.Settings.Default.Save();
            CaffeineUser.User = null;
            // Resetting this means the next Authenticated state runs the launch flow again.
            FirstAuth = true;
            return AuthenticationState.NotAuthenticated;
        }
        private AuthenticationState _InitializeStateMachine(AuthenticationEvent evt, Dictionary<string, string> options) {
            FirstAuth = true;
            if (string.IsNullOrWhiteSpace(CaffeineUser.RefreshToken)) {
                return AuthenticationState.NotAuthenticated;
            } else {
                _RefreshTokensAsync();
                return AuthenticationState.RefreshingTokens;
            }
        }
        private AuthenticationState _TokenFailure(AuthenticationEvent evt, Dictionary<string, string> options) {
            _RefreshTokensAsync();
            return AuthenticationState.RefreshingTokens;
        }
        private AuthenticationState _TokenRefresh(AuthenticationEvent evt, Dictionary<string, string> options) {
            _RefreshTokensAsync();
            return AuthenticationState.RefreshingTokens;
        }

        private AuthenticationState _Authenticate(AuthenticationEvent evt, Dictionary<string, string> options) {
            if (options != null && options.TryGetValue("__username__", out string username) && options.TryGetValue("__password__", out string password)) {
                options.TryGetValue("__otp__", out string otp);
                _AuthenticateAsync(username, password, otp);
                // The presence of an OTP decides the state. _OperationFailed uses
                // AuthenticatingOTP to reopen the OTP prompt instead of going back to sign-in.
                return otp != null ? AuthenticationState.AuthenticatingOTP : AuthenticationState.Authenticating;
            } else {
                return AuthenticationState.NotAuthenticated;
            }
        }

        /// <summary>
        /// This is async void so the handler can return RefreshingTokens first. The short delay
        /// lets the transition finish before the result event comes in.
        /// </summary>
        private async void _RefreshTokensAsync() {
            await Task.Delay(10);
            AuthenticationEvent evt = (await CaffeineUser.RefreshTokens()) ? AuthenticationEvent.OperationSucceded : AuthenticationEvent.OperationFailed;
            _stateMachine.ProcessEvent(evt);
        }

        private async void _AuthenticateAsync(string username, string password, string otp = null) {
            await Task.Delay(10);
            var result = await CaffeineUser.SignIn(username, password, otp);
            AuthenticationEvent evt;
            switch (result) {
                case AuthenticationResult.Success: {
                        evt = AuthenticationEvent.OperationSucceded;
                        break;
                    }
                case AuthenticationResult.OTPRequired: {
                        evt = AuthenticationEvent.OTPRequired;
                        var _eventDict = authEventDict(username, password);
                        break;
                    }
                default: {
                        evt = AuthenticationEvent.OperationFailed;
                        break;
                    }
            }
            // Credentials are sent with every result so the OTP handlers can show the prompt
            // again. The OTP itself is not sent, so a retry asks for it again.
            _stateMachine.ProcessEvent(evt, authEventDict(username, password));
        }

        private AuthenticationState _OperationFailed(AuthenticationEvent evt, Dictionary<string, string> options) {
            if (_stateMachine.CurrentState == AuthenticationState.AuthenticatingOTP) {
                if (options != null && options.TryGetValue("__username__", out string username) && options.TryGetValue("__password__", out string password)) {
                    // A failed OTP attempt keeps the user on the OTP screen with the retry flag
                    // set.
                    WindowController.ShowOTP(username, password, true);
                    return AuthenticationState.EnteringOTP;
                }
            }
            return AuthenticationState.NotAuthenticated;
        }

        private void _NotAuthenticated(AuthenticationState fromState, AuthenticationState toState) {
            App.CurrentApp.RemoveSystemTrayIcon();
            WindowController.ShowSignIn(fromState);
        }

        private void _Authenticated(AuthenticationState fromState, AuthenticationState toState) {
            // The tray icon and window flow are created only on the first Authenticated state
            // after startup or sign-out. Later token refreshes stay silent.
            if (FirstAuth) {
                FirstAuth = false;
                App.CurrentApp.CreateSystemTrayIcon();
                // Coming from a password sign-in starts the first-launch flow. Coming from refresh
                // or OTP starts the relaunch flow.
                if (fromState == AuthenticationState.Authenticating) {
                    WindowController.FirstLaunchFlow();
                } else {
                    WindowController.RelaunchFlow();
                }
            }
        }

        private AuthenticationState _GetOTP(AuthenticationEvent evt, Dictionary<string, string> options) {
            // Throws if options is null. The callers shown here always send the credential
            // dictionary.
            if (options.TryGetValue("__username__", out string username) && options.TryGetValue("__password__", out string password)) {
                bool retry = ((_stateMachine.CurrentState == AuthenticationState.EnteringOTP) ? true : false);
                WindowController.ShowOTP(username, password, retry);
                return AuthenticationState.EnteringOTP;
            }
            Log.Error("Requesting one time password without username & password");
            return AuthenticationState.NotAuthenticated;
        }
        public static AuthenticationManager GetInstance() {
            return _singleton;
        }
    }
}
