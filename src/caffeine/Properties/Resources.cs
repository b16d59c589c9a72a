using System.Globalization;
using System.Resources;

namespace caffeine.Properties
{
    /// <summary>
    /// The strings of Resources.resx, one property a key, in the current UI culture.
    /// </summary>
    internal static class Resources
    {
        /// <summary>
        /// The base name is the namespace-qualified name of the embedded .resources file. If it
        /// drifts from the .resx's namespace or file name, every property below throws
        /// MissingManifestResourceException on first read. The manager is built once, when the
        /// class is first touched.
        /// </summary>
        public static ResourceManager ResourceManager { get; } = new ResourceManager("caffeine.Properties.Resources", typeof(Resources).Assembly);
        /// <summary>
        /// Null, the default, makes every lookup use the thread's CurrentUICulture at the moment of
        /// the read. Setting it pins all strings to one culture whatever the thread's culture is. A
        /// key missing from a culture's file falls back to the neutral Resources.resx.
        /// </summary>
        public static CultureInfo Culture { get; set; }

        /// <summary>
        /// Each property goes through the manager on every access and caches nothing, so a change
        /// to Culture or to the UI culture shows on the next read. The literal is the .resx key and
        /// must match it character for character, spelling included. A key found in no culture
        /// gives null, not an exception.
        /// </summary>
        internal static string DefaultBroadcastName => ResourceManager.GetString("DefaultBroadcastName", Culture);
        internal static string DefaultBroadcastNamePlayingGame => ResourceManager.GetString("DefaultBroadcastNamePlayingGame", Culture);
        internal static string DeviceNotFound => ResourceManager.GetString("DeviceNotFound", Culture);
        internal static string DownloadCaffeine => ResourceManager.GetString("DownloadCaffeine", Culture);
        internal static string EnterntainerOnlyMessage => ResourceManager.GetString("EnterntainerOnlyMessage", Culture);
        internal static string EntertainerOnlyInstruction => ResourceManager.GetString("EntertainerOnlyInstruction", Culture);
        internal static string EntertainerOnlyTitle => ResourceManager.GetString("EntertainerOnlyTitle", Culture);
        internal static string FailedBroadcastCDNMessage => ResourceManager.GetString("FailedBroadcastCDNMessage", Culture);
        internal static string FailedBroadcastCDNSubText => ResourceManager.GetString("FailedBroadcastCDNSubText", Culture);
        internal static string FailedBroadcastMessage => ResourceManager.GetString("FailedBroadcastMessage", Culture);
        internal static string FailedBroadcastNetworkIssueMessage => ResourceManager.GetString("FailedBroadcastNetworkIssueMessage", Culture);
        internal static string FailedBroadcastNetworkIssueSubtext => ResourceManager.GetString("FailedBroadcastNetworkIssueSubtext", Culture);
        internal static string FailedBroadcastTitle => ResourceManager.GetString("FailedBroadcastTitle", Culture);
        internal static string FailedOutOfCapacityCDNMessage => ResourceManager.GetString("FailedOutOfCapacityCDNMessage", Culture);
        internal static string FailedOutOfCapacityCDNSubText => ResourceManager.GetString("FailedOutOfCapacityCDNSubText", Culture);
        internal static string FollowUser => ResourceManager.GetString("FollowUser", Culture);
        internal static string ForgotPasswordLink => ResourceManager.GetString("ForgotPasswordLink", Culture);
        internal static string GameAddedMessage => ResourceManager.GetString("GameAddedMessage", Culture);
        internal static string GameAddedSubText => ResourceManager.GetString("GameAddedSubText", Culture);
        internal static string GatheringSystemInfoMessage => ResourceManager.GetString("GatheringSystemInfoMessage", Culture);
        internal static string HelpReportAProblem => ResourceManager.GetString("HelpReportAProblem", Culture);
        /// <summary>
        /// The http_ entries are addresses kept as resources. They are looked up by culture like
        /// any other string, so a satellite .resx holding the same key replaces the address for
        /// that culture.
        /// </summary>
        internal static string http_API => ResourceManager.GetString("http_API", Culture);
        internal static string http_CommunityGuidelines => ResourceManager.GetString("http_CommunityGuidelines", Culture);
        internal static string http_Discord => ResourceManager.GetString("http_Discord", Culture);
        internal static string http_FacebookShareStageUrl => ResourceManager.GetString("http_FacebookShareStageUrl", Culture);
        internal static string http_HelpCenter => ResourceManager.GetString("http_HelpCenter", Culture);
        internal static string http_Reaper => ResourceManager.GetString("http_Reaper", Culture);
        internal static string http_SupportedGames => ResourceManager.GetString("http_SupportedGames", Culture);
        internal static string IgnoreUser => ResourceManager.GetString("IgnoreUser", Culture);
        internal static string MaintenanceModeMessage => ResourceManager.GetString("MaintenanceModeMessage", Culture);
        internal static string MaintenanceModeOverMessage => ResourceManager.GetString("MaintenanceModeOverMessage", Culture);
        internal static string MaintenanceModeOverTitle => ResourceManager.GetString("MaintenanceModeOverTitle", Culture);
        internal static string MaintenanceModeTitle => ResourceManager.GetString("MaintenanceModeTitle", Culture);
        /// <summary>
        /// Singular and plural forms are separate keys, with OneHiddenMessage and OneViewer beside
        /// these. ResourceManager has no plural rules, so the caller picks a form by count.
        /// </summary>
        internal static string MultipleHiddenMessages => ResourceManager.GetString("MultipleHiddenMessages", Culture);
        internal static string MultipleViewers => ResourceManager.GetString("MultipleViewers", Culture);
        internal static string NoAVDevicesMessageText => ResourceManager.GetString("NoAVDevicesMessageText", Culture);
        internal static string NoAVDevicesSubText => ResourceManager.GetString("NoAVDevicesSubText", Culture);
        internal static string NoCamera => ResourceManager.GetString("NoCamera", Culture);
        internal static string NoGamesListInstruction => ResourceManager.GetString("NoGamesListInstruction", Culture);
        internal static string NoGamesListMessage => ResourceManager.GetString("NoGamesListMessage", Culture);
        internal static string NoGamesListTitle => ResourceManager.GetString("NoGamesListTitle", Culture);
        internal static string NoMic => ResourceManager.GetString("NoMic", Culture);
        internal static string OfflineMessage => ResourceManager.GetString("OfflineMessage", Culture);
        internal static string OfflineSubText => ResourceManager.GetString("OfflineSubText", Culture);
        internal static string OneHiddenMessage => ResourceManager.GetString("OneHiddenMessage", Culture);
        internal static string OneViewer => ResourceManager.GetString("OneViewer", Culture);
        internal static string OnlineMessage => ResourceManager.GetString("OnlineMessage", Culture);
        internal static string OnlineSettingsText => ResourceManager.GetString("OnlineSettingsText", Culture);
        internal static string Rating17PlusTag => ResourceManager.GetString("Rating17PlusTag", Culture);
        internal static string ReactionSharedYourStream => ResourceManager.GetString("ReactionSharedYourStream", Culture);
        internal static string ReadyToStream => ResourceManager.GetString("ReadyToStream", Culture);
        /// <summary>
        /// ReportWindow passes this to string.Format with the username as argument 0. A translation
        /// must keep {0} for the name to appear and must double any literal brace, since a lone
        /// brace makes Format throw FormatException.
        /// </summary>
        internal static string ReportUser => ResourceManager.GetString("ReportUser", Culture);
        internal static string RequiredToStream => ResourceManager.GetString("RequiredToStream", Culture);
        internal static string SettingsHotKey => ResourceManager.GetString("SettingsHotKey", Culture);
        internal static string SettingsInfoGatherExplanation => ResourceManager.GetString("SettingsInfoGatherExplanation", Culture);
        internal static string SettingsReportButtonText => ResourceManager.GetString("SettingsReportButtonText", Culture);
        internal static string SettingsWhatHappened => ResourceManager.GetString("SettingsWhatHappened", Culture);
        internal static string StartGameToAddToStream => ResourceManager.GetString("StartGameToAddToStream", Culture);
        internal static string StartingYourStream => ResourceManager.GetString("StartingYourStream", Culture);
        internal static string StartingYourStreamSubText => ResourceManager.GetString("StartingYourStreamSubText", Culture);
        internal static string StreamThisGameMessage => ResourceManager.GetString("StreamThisGameMessage", Culture);
        internal static string StreamThisGameSubText => ResourceManager.GetString("StreamThisGameSubText", Culture);
        internal static string TxtInternetConnectionRequired => ResourceManager.GetString("TxtInternetConnectionRequired", Culture);
        internal static string TxtNoInternetConnection => ResourceManager.GetString("TxtNoInternetConnection", Culture);
        internal static string TxtRTSBRoadcastNameDefaultText => ResourceManager.GetString("TxtRTSBRoadcastNameDefaultText", Culture);
        internal static string TxtRTSStartNowOrInGame => ResourceManager.GetString("TxtRTSStartNowOrInGame", Culture);
        internal static string TxtSocialConnectAccountButtonText => ResourceManager.GetString("TxtSocialConnectAccountButtonText", Culture);
        internal static string TxtSocialConnectAccountMessage => ResourceManager.GetString("TxtSocialConnectAccountMessage", Culture);
        internal static string TxtSocialConnectFacebookAcccountMessage => ResourceManager.GetString("TxtSocialConnectFacebookAcccountMessage", Culture);
        internal static string TxtSocialConnectFacebookAccountButtonText => ResourceManager.GetString("TxtSocialConnectFacebookAccountButtonText", Culture);
        internal static string TxtSocialConnectTwitterAcccountMessage => ResourceManager.GetString("TxtSocialConnectTwitterAcccountMessage", Culture);
        internal static string TxtSocialConnectTwitterAccountButtonText => ResourceManager.GetString("TxtSocialConnectTwitterAccountButtonText", Culture);
        internal static string TxtSocialFacebookTitle => ResourceManager.GetString("TxtSocialFacebookTitle", Culture);
        internal static string TxtSocialTweetFailed => ResourceManager.GetString("TxtSocialTweetFailed", Culture);
        internal static string TxtSocialTweetSent => ResourceManager.GetString("TxtSocialTweetSent", Culture);
        internal static string TxtSocialTwitterNotConfigured => ResourceManager.GetString("TxtSocialTwitterNotConfigured", Culture);
        internal static string TxtStillLiveMessage => ResourceManager.GetString("TxtStillLiveMessage", Culture);
        internal static string TxtStillLiveNoWindowSettings => ResourceManager.GetString("TxtStillLiveNoWindowSettings", Culture);
        internal static string TxtStillLiveNoWindowSubText => ResourceManager.GetString("TxtStillLiveNoWindowSubText", Culture);
        internal static string TxtStillLiveSettings => ResourceManager.GetString("TxtStillLiveSettings", Culture);
        internal static string TxtStillLiveSubText => ResourceManager.GetString("TxtStillLiveSubText", Culture);
        internal static string UnfollowUser => ResourceManager.GetString("UnfollowUser", Culture);
        internal static string UnsupportedAspectRatio => ResourceManager.GetString("UnsupportedAspectRatio", Culture);
        internal static string UnsupportedAspectRatioSettingsText => ResourceManager.GetString("UnsupportedAspectRatioSettingsText", Culture);
        internal static string UnsupportedAspectRatioSubText => ResourceManager.GetString("UnsupportedAspectRatioSubText", Culture);
        internal static string UpdateAvailable => ResourceManager.GetString("UpdateAvailable", Culture);
        /// <summary>
        /// Joined, left and followed notices each come in three keys: one user, a user and one
        /// other, and a user and others. The choice between them by count is made by the caller.
        /// </summary>
        internal static string UserAndOneOtherJoinedBroadcast => ResourceManager.GetString("UserAndOneOtherJoinedBroadcast", Culture);
        internal static string UserAndOneOtherLeftBroadcast => ResourceManager.GetString("UserAndOneOtherLeftBroadcast", Culture);
        internal static string UserAndOneOthersFollowedYou => ResourceManager.GetString("UserAndOneOthersFollowedYou", Culture);
        internal static string UserAndOthersFollowedYou => ResourceManager.GetString("UserAndOthersFollowedYou", Culture);
        internal static string UserAndOthersJoinedBroadcast => ResourceManager.GetString("UserAndOthersJoinedBroadcast", Culture);
        internal static string UserAndOthersLeftBroadcast => ResourceManager.GetString("UserAndOthersLeftBroadcast", Culture);
        internal static string UserFollowedYou => ResourceManager.GetString("UserFollowedYou", Culture);
        internal static string UserJoinedBroadcast => ResourceManager.GetString("UserJoinedBroadcast", Culture);
        internal static string UserLeftBroadcast => ResourceManager.GetString("UserLeftBroadcast", Culture);
        internal static string VerifyEmailFailed => ResourceManager.GetString("VerifyEmailFailed", Culture);
        internal static string VerifyEmailInstruction => ResourceManager.GetString("VerifyEmailInstruction", Culture);
        internal static string VerifyEmailMessage => ResourceManager.GetString("VerifyEmailMessage", Culture);
        internal static string VerifyEmailSent => ResourceManager.GetString("VerifyEmailSent", Culture);
        internal static string VerifyEmailTitle => ResourceManager.GetString("VerifyEmailTitle", Culture);
        /// <summary>
        /// These w3_ entries are addresses too and resolve per culture like the http_ ones.
        /// w3_RefreshToken is an address key, not the stored token, which lives in
        /// Settings.RefreshToken.
        /// </summary>
        internal static string w3_asset_url_base => ResourceManager.GetString("w3_asset_url_base", Culture);
        internal static string w3_Events => ResourceManager.GetString("w3_Events", Culture);
        internal static string w3_RefreshToken => ResourceManager.GetString("w3_RefreshToken", Culture);
        internal static string w3_SignIn => ResourceManager.GetString("w3_SignIn", Culture);
        internal static string w3_SignUp => ResourceManager.GetString("w3_SignUp", Culture);
        internal static string WindowTitle => ResourceManager.GetString("WindowTitle", Culture);
    }
}
