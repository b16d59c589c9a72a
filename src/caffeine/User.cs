/*
 * Models a user account as it is exchanged with the server as JSON, plus client-side state that a
 * background poll keeps current. DataMember fields map the server's keys to fields, and
 * UserContainer wraps a user under a "user" key for the GET that loads it and the PUT that saves
 * it. StartPolling fetches the followed list, the ignored list and the wallet at once, then on a
 * timer, and applies each successful result through a private setter that raises the matching
 * event. SetFollowed and SetIgnored change the sets locally between polls. The poll's cancellation
 * source and timer are static, so one poll runs for the process whichever instance starts or stops
 * it.
 */
using System;
using solrarel;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Runtime.Serialization;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Threading;

namespace caffeine
{
    [DataContract]
    public class User
    {
        public const string key = "user";

        [DataMember]
        public string caid;

        [DataMember]
        public string username;

        [DataMember]
        public string name;

        /// <summary>
        /// Name gives the JSON key; CaffeineUser.GetUser turns this relative path into AvatarUrl.
        /// </summary>
        [DataMember(Name = "avatar_image_path")]
        public string avatarPath;

        [DataMember(Name = "twitter_auto_post_online")]
        public bool autoTweet;

        [DataMember]
        public string age;

        [DataMember]
        public string dob;

        [DataMember(Name = "user_type")]
        public string type;

        [DataMember]
        public string gender;

        [DataMember(Name = "country_code")]
        public string countryCode;

        [DataMember]
        public string bio;

        [DataMember]
        public string state;

        [DataMember(Name = "reason_for_state")]
        public string reasonForState;

        [DataMember(Name = "can_broadcast")]
        public bool canBroadcast;

        [DataMember(Name = "is_verified")]
        public bool isVerified;

        [DataMember(Name = "is_caster")]
        public bool isCaster;

        [DataMember(Name = "badge")]
        public string badge;

        [DataMember(Name = "stage_id")]
        public string StageID { get; set; }

        [DataMember(Name = "email_verified")]
        public bool isEmailVerified;
       
        [DataMember(Name = "email")]
        public string email;

        public delegate void FollowedUsersUpdatedDelegate();
        public event FollowedUsersUpdatedDelegate FollowedUsersUpdated;

        public delegate void IgnoredUsersUpdatedDelegate();
        public event IgnoredUsersUpdatedDelegate IgnoredUsersUpdated;

        public delegate void WalletUpdatedDelegate();
        public event WalletUpdatedDelegate WalletUpdated;

        /// <summary>
        /// Starts false, so a first poll that reports no maintenance changes nothing and raises no
        /// notification.
        /// </summary>
        public bool MaintenanceMode { get; private set; } = false;

        /// <summary>
        /// Stays null until a poll succeeds or SetFollowed creates it, so readers of FollowedUsers
        /// must handle null.
        /// </summary>
        private HashSet<string> _followedUsers;
        public HashSet<string> FollowedUsers
        {
            get
            {
                return _followedUsers;
            }
            private set
            {
                _followedUsers = value;
                // Raised on every successful poll, even when the set's contents have not changed.
                FollowedUsersUpdated?.Invoke();
            }
        }

        private HashSet<string> _ignoredUsers;
        public HashSet<string> IgnoredUsers
        {
            get
            {
                return _ignoredUsers;
            }
            private set
            {
                _ignoredUsers = value;
                IgnoredUsersUpdated?.Invoke();
            }
        }
        /// <summary>
        /// Null means no wallet has been fetched yet; PollInfo uses that to detect its first wallet
        /// update.
        /// </summary>
        private long? _walletCredits = null;
        public long? WalletCredits
        {
            get
            {
                return _walletCredits;
            }
            private set
            {
                // Once credits are known they can be replaced but never cleared back to null.
                if (!value.HasValue)
                {
                    throw new ArgumentNullException("Can't remove value from cumulative credits");
                }
                _walletCredits = value;
                WalletUpdated?.Invoke();
            }
        }

        /// <summary>
        /// Changes the local set at once so the UI can react before the next poll, which replaces
        /// the whole set with the server's list.
        /// </summary>
        public void SetFollowed(string caid, bool isFollowed)
        {
            // Until the first successful poll assigns the followed set, _followedUsers is null, so
            // an empty set is created here.
            if (_followedUsers == null)
            {
                _followedUsers = new HashSet<string>();
            }
            bool wasFollowedCurrent = _followedUsers.Contains(caid);
            if (isFollowed && !wasFollowedCurrent)
            {
                _followedUsers.Add(caid);
            }
            else if (!isFollowed & wasFollowedCurrent)
            {
                _followedUsers.Remove(caid);
            }
            // Raised even when nothing changed, such as following a caid that is already followed.
            FollowedUsersUpdated?.Invoke();
        }

        public void SetIgnored(string caid, bool isIgnored)
        {
            // Until the first successful poll assigns the ignored set, _ignoredUsers is null, so
            // an empty set is created here.
            if (_ignoredUsers == null)
            {
                _ignoredUsers = new HashSet<string>();
            }
            bool wasIgnored = _ignoredUsers.Contains(caid);
            if (isIgnored && !wasIgnored)
            {
                // Ignoring a user also unfollows them, so FollowedUsersUpdated fires before
                // IgnoredUsersUpdated.
                SetFollowed(caid, false);
                _ignoredUsers.Add(caid);
            }
            else if (!isIgnored & wasIgnored)
            {
                _ignoredUsers.Remove(caid);
            }
            IgnoredUsersUpdated?.Invoke();
        }


        /// <summary>
        /// Not a DataMember, so the JSON never fills it; CaffeineUser.GetUser and RefreshIdentities
        /// assign it after separate requests.
        /// </summary>
        public Identity[] Identities { get; set; }

        /// <summary>
        /// async void, so callers cannot await the save or see whether it succeeded; the result of
        /// the retry wrapper is dropped.
        /// </summary>
        public async void Update()
        {
            await HttpUtilities.OperationWithRetry(_Update, 3, "Update");
        }

        /// <summary>
        /// Returns a bool rather than throwing so HttpUtilities.OperationWithRetry can use it to
        /// decide whether to try again.
        /// </summary>
        public async Task<bool> _Update()
        {
            UserContainer container = new UserContainer();
            // Wrapping this user gives the PUT body the same {"user": ...} shape the GET returns.
            container.user = this;
            using (HttpClient client = HttpUtilities.GetAuthorizedHttpClient())
            {
                string url = HttpUtilities.RoadhogURL("v1", $"users/{caid}");
                HttpContent httpContent = HttpUtilities.SerializeObject(container);
                HttpResponseMessage response = await client.PutAsync(url, httpContent);
                if (response.IsSuccessStatusCode)
                {
                    Log.Debug("User.Update succeeded");
                    return true;
                }
                else
                {
                    Log.Error($"User.Update failed. {response.StatusCode}");
                    return false;
                }
            }
        }

        [DataContract]
        private class FollowedUser
        {
            [DataMember]
            public string caid;
        }

        [DataContract]
        private class IgnoredUser
        {
            [DataMember]
            public string caid;
        }

        /// <summary>
        /// Has no members: PollInfo only checks whether the "maintenance" object is present in the
        /// response, not what it holds.
        /// </summary>
        [DataContract]
        private class MaintenancePlaceholder
        {
        }

        [DataContract]
        private class WalletData
        {
            [DataMember(Name = "cumulative_credits")]
            public long CumulativeCredits { get; set; }

            [DataMember(Name = "maintenance")]
            public MaintenancePlaceholder MaintenanceMode { get; set; }
        }

        [DataContract]
        private class WalletResponse
        {
            [DataMember(Name = "payload")]
            public WalletData Wallet { get; set; }
        }

        // For now, only allow one poll
        static readonly TimeSpan kPollInterval = TimeSpan.FromSeconds(30.0);
        /// <summary>
        /// Null means no poll is running; StartPolling and StopPolling both test it.
        /// </summary>
        private static CancellationTokenSource _pollCancelSource = null;
        private static CaffeineTimer _pollTimer = null;

        public void StartPolling()
        {
            if (_pollCancelSource == null)
            {
                _pollCancelSource = new CancellationTokenSource();
                // Runs one poll at once so the lists and wallet fill without waiting a full
                // interval for the timer.
                PollInfo(null, null);
                _pollTimer = CaffeineTimer.RegisterTimer(kPollInterval, PollInfo, DispatcherPriority.Normal, true, true);
            }
        }

        public void StopPolling()
        {
            if (_pollCancelSource != null)
            {
                // The timer is stopped before the token is cancelled so no new poll starts on a
                // token that is already cancelled.
                _pollTimer.Invalidate();
                _pollTimer = null;
                _pollCancelSource.Cancel();
                _pollCancelSource.Dispose();
                _pollCancelSource = null;
            }
        }

        private async void PollInfo(object sender, EventArgs e)
        {
            // Read once at the start, so a poll that is already awaiting still sees a later
            // StopPolling through this token.
            CancellationToken cancelToken = _pollCancelSource.Token;
            
            // Each operation writes only its own captured local; the user's properties are set
            // after all three finish, not from inside the lambdas.
            HashSet<string> followedCaids = null;
            HashSet<string> ignoredCaids = null;
            long cumulativeCredits = 0;
            bool maintenanceMode = false;

            Func<Task<bool>> followedOperation = async () =>
            {
                string url = HttpUtilities.RoadhogURL("v1", $"users/{caid}/following");
                using (HttpClient client = HttpUtilities.GetAuthorizedHttpClient())
                {
                    // ConfigureAwait(false) lets the lambda continue off the calling thread; only
                    // the outer await in PollInfo returns to the calling context.
                    HttpResponseMessage response = await client.GetAsync(url, cancelToken).ConfigureAwait(false);
                    if (response.IsSuccessStatusCode)
                    {
                        List<FollowedUser> followedUsers = await HttpUtilities.DeserializeResponseContent<List<FollowedUser>>(response);
                        if (followedUsers != null)
                        {
                            // Only the caid of each entry is kept; duplicates in the server list
                            // collapse in the set.
                            followedCaids = new HashSet<string>(followedUsers.Select(f => f.caid));
                            return true;
                        }
                    }
                }
                return false;
            };

            Func<Task<bool>> ignoredOperation = async () =>
            {
                string url = HttpUtilities.RoadhogURL("v1", $"users/{caid}/ignores");
                using (HttpClient client = HttpUtilities.GetAuthorizedHttpClient())
                {
                    HttpResponseMessage response = await client.GetAsync(url, cancelToken).ConfigureAwait(false);
                    if (response.IsSuccessStatusCode)
                    {
                        List<IgnoredUser> ignoredUsers = await HttpUtilities.DeserializeResponseContent<List<IgnoredUser>>(response);
                        if (ignoredUsers != null)
                        {
                            ignoredCaids = new HashSet<string>(ignoredUsers.Select(f => f.caid));
                            return true;
                        }
                    }
                }
                return false;
            };

            Func<Task<bool>> walletOperation = async () =>
            {
                string url = HttpUtilities.AdjustEndpoint("https://payments.service.example/store/get-wallet");
                using (HttpClient client = HttpUtilities.GetAuthorizedHttpClient())
                {
                    HttpResponseMessage response = await client.PostAsync(url, null, cancelToken).ConfigureAwait(false);
                    if (response.IsSuccessStatusCode)
                    {
                        WalletResponse walletResponse = await HttpUtilities.DeserializeResponseContent<WalletResponse>(response);
                        if (walletResponse != null)
                        {
                            cumulativeCredits = walletResponse.Wallet.CumulativeCredits;
                            if (walletResponse.Wallet.MaintenanceMode != null)
                            {
                                maintenanceMode = true;
                            }
                            return true;
                        }
                    }
                }
                return false;
            };

            // The three requests run at the same time, each wrapped in
            // HttpUtilities.OperationWithRetry with a count of 2, and each result is applied or
            // logged on its own.
            Task<bool> followedTask = HttpUtilities.OperationWithRetry(followedOperation, 2, "PollInfo");
            Task<bool> ignoredTask = HttpUtilities.OperationWithRetry(ignoredOperation, 2, "PollInfo");
            Task<bool> walletTask = HttpUtilities.OperationWithRetry(walletOperation, 2, "PollInfo");
            await Task.WhenAll(followedTask, ignoredTask, walletTask);
            // After StopPolling, results are discarded so a signed-out user's lists and wallet are
            // not updated or announced.
            if (cancelToken.IsCancellationRequested)
            {
                return;
            }
            if (followedTask.Result)
            {
                FollowedUsers = followedCaids;
            }
            else
            {
                Log.Debug("Failed to fetch followed users list");
            }

            if (ignoredTask.Result)
            {
                IgnoredUsers = ignoredCaids;
            }
            else
            {
                Log.Debug("Failed to fetch ignored users list");
            }

            if (walletTask.Result)
            {
                // Must be computed before the assignment below, which always makes WalletCredits
                // non-null.
                bool firstUpdate = !WalletCredits.HasValue;
                WalletCredits = cumulativeCredits;
                // Notifies only on a change. For example, if the first poll reports maintenance
                // and no game is captured, firstUpdate is true and the notification is deferred 3
                // seconds; a later change from true to false shows it at once.
                if (maintenanceMode != MaintenanceMode)
                {
                    MaintenanceMode = maintenanceMode;
                    // With a game captured, the notice goes to the game's overlay instead of a
                    // desktop notification.
                    InjectedGame capturedGame = BroadcastManager.Broadcast.CapturedGame;
                    if (capturedGame != null)
                    {
                        InstructionOverlayWindow.MaintenanceMode(capturedGame, MaintenanceMode);
                    }
                    else if (firstUpdate)
                    {
                        // Delay notification just to give it some time to show up
                        ThreadUtilities.Defer(TimeSpan.FromSeconds(3.0), () => { NotificationWindow.MaintenanceMode(MaintenanceMode); });
                    }
                    else
                    {
                        NotificationWindow.MaintenanceMode(MaintenanceMode);
                    }
                    // Fires a second time here, after the one raised by the WalletCredits setter,
                    // so listeners also see the new MaintenanceMode value.
                    WalletUpdated?.Invoke();
                }
            }
            else
            {
                Log.Debug("Failed to fetch wallet");
            }
        }

        /// <summary>
        /// The first identity whose provider matches "twitter" in any case decides: it allows
        /// tweeting unless it needs reauthorizing. With Identities null or no Twitter identity the
        /// result is false.
        /// </summary>
        public bool CanTweet
        {
            get
            {
                if (Identities != null)
                {
                    foreach (Identity i in Identities)
                    {
                        if (i.Provider.ToLower() == "twitter")
                        {
                            return !i.Reauthorize;
                        }
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Only checks that a Facebook identity exists; unlike CanTweet it ignores Reauthorize.
        /// </summary>
        public bool IsFacebookConnected
        {
            get
            {
                if (Identities != null)
                {
                    foreach (Identity i in Identities)
                    {
                        if (i.Provider.ToLower() == "facebook")
                        {
                            return true;
                        }
                    }
                }
                return false;
            }
        }
        /// <summary>
        /// Not serialized; built by CaffeineUser.GetUser from avatarPath when that path is not
        /// blank.
        /// </summary>
        public Uri AvatarUrl { get; set; }
    }

    /// <summary>
    /// Wrapper whose single "user" key matches the JSON body used for both reading and updating a
    /// user.
    /// </summary>
    [DataContract]
    public class UserContainer
    {
        [DataMember]
        public User user;
    }
}
