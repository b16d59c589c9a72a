using caffeine.Properties;
using System;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;

namespace caffeine
{
    class CaffeineUser
    {
        public const string kUsernameKey = "__username__";
        public const string kPasswordKey = "__password__";
        public const string kOtpKey = "__otp__";

        private static string _accessToken;
        public static string AccessToken
        {
            [MethodImpl(MethodImplOptions.Synchronized)] get { return _accessToken; }
            [MethodImpl(MethodImplOptions.Synchronized)] private set { _accessToken = value; }
        }

        private static string _refreshToken;
        public static string RefreshToken
        {
            [MethodImpl(MethodImplOptions.Synchronized)] get { return _refreshToken; }
            [MethodImpl(MethodImplOptions.Synchronized)] private set { _refreshToken = value; }
        }

        private static User _user;
        public static User User
        {
            [MethodImpl(MethodImplOptions.Synchronized)] get { return _user; }
            [MethodImpl(MethodImplOptions.Synchronized)] set { _user = value; }
        }

        public delegate void IdentitiesRefreshedDelegate();
        public static event IdentitiesRefreshedDelegate IdentitiesRefreshed;

        private static string _credential;
        public static string Credential
        {
            [MethodImpl(MethodImplOptions.Synchronized)] get { return _credential; }
            [MethodImpl(MethodImplOptions.Synchronized)] set { _credential = value; }
        }
        
        static CaffeineUser()
        {
            RefreshToken = Settings.Default.RefreshToken;
        }

        public static async Task RefreshIdentities()
        {
            if (User != null)
            {
                string caid = User.caid;
                Identity[] identities = await Identity.IdentitiesForUser(caid);
                if (User != null && User.caid == caid)
                {
                    lock (User)
                    {
                        User.Identities = identities;
                        IdentitiesRefreshed?.Invoke();
                    }
                }
            }
        }

        public static async Task<bool> RefreshTokens()
        {
            bool success = await HttpUtilities.OperationWithRetry(_RefreshTokens, 3, "RefreshTokens");
            return success;
        }

        private static async Task<bool> _RefreshTokens()
        {
            Token token = new Token();
            token.token = RefreshToken;
            string endpoint = HttpUtilities.RoadhogURL("v1", Resources.w3_RefreshToken);
            HttpContent requestContent = HttpUtilities.SerializeObject(token);
            using (HttpClient client = HttpUtilities.GetJsonHttpClient())
            {
                HttpResponseMessage response = await client.PostAsync(endpoint, requestContent);
                var code = response.StatusCode;
                if (!response.IsSuccessStatusCode)
                {
                    Log.Error($"Failed request to refresh tokens {code}");
                    return false;
                }

                AuthenticationResult result = await _ProcessAuthResponse(response);
                switch (result)
                {
                    case AuthenticationResult.Success:
                    {
                        // Schedule a refresh
                        _ScheduleNextRefresh();
                    }
                    return true;
                    default:
                    Log.Error($"Unrecognized response refreshing tokens");
                    return false;
                }
            }
        }

        public static async Task<AuthenticationResult> SignIn(string username, string password, string otp=null)
        {
            AuthenticationResult finalResult = AuthenticationResult.Failure;
            await HttpUtilities.OperationWithRetry(async () =>
            {
                bool success = false;
                SignInRequest signInRequest = new SignInRequest
                {
                    Account = new UserDetails
                    {
                        Username = username,
                        Password = password
                    }
                };
                if (!String.IsNullOrWhiteSpace(otp))
                {
                    signInRequest.Mfa = new MfaDetails
                    {
                        Otp = otp
                    };
                }
                HttpContent requestContent = HttpUtilities.SerializeObject(signInRequest);
                string endpoint = HttpUtilities.RoadhogURL("v1", Resources.w3_SignIn);
                using (HttpClient client = HttpUtilities.GetJsonHttpClient())
                {
                    HttpResponseMessage response = await client.PostAsync(endpoint, requestContent);
                    success = response.IsSuccessStatusCode;
                    if (success)
                    {
                        finalResult = await _ProcessAuthResponse(response);
                    }
                }
                return success;
            }, 3, "SignIn");

            return finalResult;
        }

        public static void SignOut()
        {
            AccessToken = null;
            RefreshToken = null;
            User?.StopPolling();
            User = null;
        }

        static private async Task<AuthenticationResult> _ProcessAuthResponse(HttpResponseMessage response)
        {
            AuthResponse authResponse = await HttpUtilities.DeserializeResponseContent<AuthResponse>(response);
            if (authResponse == null)
            {
                Log.Error($"Failure processing authentication response");
                return AuthenticationResult.Failure;
            }

            if (authResponse.Next == "mfa_otp_required")
            {
                return _ProcessOTPResponse(authResponse);
            }

            return await _ProcessCredentialResponse(authResponse.Credentials);
        }

        private static async Task<AuthenticationResult> _ProcessCredentialResponse(Credentials credentials)
        {
            if (credentials == null)
            {
                Log.Error($"Successful authentication result with no credentials");
                return AuthenticationResult.Failure;
            }

            lock (Settings.Default)
            {
                Settings.Default.RefreshToken = credentials.refreshToken;
                RefreshToken = credentials.refreshToken;
                AccessToken = credentials.accessToken;
                Credential = credentials.Credential;
                Settings.Default.Save();
            }

            if (User == null)
            {
                if (!string.IsNullOrEmpty(credentials.caid))
                {
                    User = await GetUser(credentials.caid);
                    if (User != null)
                    {
                        User.StartPolling();
                        
#if !DEBUG
                        BugSplat.CrashReporter.Email = User.email;
#endif
                        BugSplat.CrashReporter.User = User.username;
                        BugSplat.CrashReporter.UserDescription = User.caid;
                    }
                }
            }
            return AuthenticationResult.Success;
        }

        private static AuthenticationResult _ProcessOTPResponse(AuthResponse authResponse)
        {
            if (string.IsNullOrWhiteSpace(authResponse.OTPMethod))
            {
                Log.Error("OTP required but no method specified");
                return AuthenticationResult.Failure;
            }

            string method = authResponse.OTPMethod;
            if (method == "EMAIL")
            {
                return AuthenticationResult.OTPRequired;
            }

            Log.Error($"Unrecognized OTP method: {method}");
            return AuthenticationResult.Failure;
        }

        // Returns null if user can't be fetched (potentially recoverably, such as in the case of network issues)
        // Otherwise returns the resolved user object.
        public static async Task<User> GetUser(string caid)
        {
            User user = null;
            bool success = await HttpUtilities.OperationWithRetry(async () =>
            {
                string url = HttpUtilities.RoadhogURL("v1", $"users/{caid}");
                using (HttpClient client = HttpUtilities.GetAuthorizedHttpClient())
                {
                    HttpResponseMessage response = await client.GetAsync(url);
                    if (response.IsSuccessStatusCode)
                    {
                        UserContainer user_container = await HttpUtilities.DeserializeResponseContent<UserContainer>(response);
                        if (user_container != null)
                        {
                            user = user_container.user;
                            user.Identities = await Identity.IdentitiesForUser(user.caid);
                            if (!String.IsNullOrWhiteSpace(user.avatarPath))
                            {
                                user.AvatarUrl = new Uri(HttpUtilities.AdjustEndpoint("https://images.service.example" + user.avatarPath));
                            }
                            return true;
                        }
                    }
                    else
                    {
                        Log.Error($"Get user failed with status {response.StatusCode}");
                    }
                }
                return false;
            }, 1, "GetUser");

            if (!success)
            {
                return null;
            }

            return user;
        }

        private static async void _ScheduleNextRefresh()
        {
            try
            {
                CancellationToken cancelToken = (Application.Current as App).ApplicationCancellationToken;
                if (cancelToken == CancellationToken.None)
                {
                    return;
                }
                TimeSpan interval = TimeSpan.FromMinutes(10);
                await Task.Delay(interval, cancelToken);
                AuthenticationManager.GetInstance().RefreshTokens();
            }
            catch (TaskCanceledException)
            {
                 // The application cancellation token was cancelled while waiting
            }
        }
    }
}
