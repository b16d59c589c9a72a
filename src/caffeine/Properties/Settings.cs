using System.Configuration;

namespace caffeine.Properties
{
    /// <summary>
    /// The user's settings, kept between runs in the user's profile (user.config).
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        /// <summary>
        /// Synchronized marks this same instance as synchronized and returns it, so the cast holds
        /// and property access takes a lock. A set value lives only in memory until Save() writes
        /// user.config.
        /// </summary>
        public static Settings Default { get; } = (Settings)Synchronized(new Settings());

        [UserScopedSetting, DefaultSettingValue("")]
        public string RefreshToken { get { return (string)this["RefreshToken"]; } set { this["RefreshToken"] = value; } }

        [UserScopedSetting, DefaultSettingValue("")]
        public string Username { get { return (string)this["Username"]; } set { this["Username"] = value; } }

        [UserScopedSetting, DefaultSettingValue("")]
        public string BroadcastName { get { return (string)this["BroadcastName"]; } set { this["BroadcastName"] = value; } }

        /// <summary>
        /// DefaultSettingValue strings are converted to the property's type, so "0" and "False"
        /// must stay parseable as int, double and bool.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("0")]
        public int BroadcastRating { get { return (int)this["BroadcastRating"]; } set { this["BroadcastRating"] = value; } }

        [UserScopedSetting, DefaultSettingValue("")]
        public string CameraName { get { return (string)this["CameraName"]; } set { this["CameraName"] = value; } }

        [UserScopedSetting, DefaultSettingValue("")]
        public string MicrophoneName { get { return (string)this["MicrophoneName"]; } set { this["MicrophoneName"] = value; } }

        [UserScopedSetting, DefaultSettingValue("False")]
        public bool DisableVoiceProcessing { get { return (bool)this["DisableVoiceProcessing"]; } set { this["DisableVoiceProcessing"] = value; } }

        [UserScopedSetting, DefaultSettingValue("")]
        public string TweetNowText { get { return (string)this["TweetNowText"]; } set { this["TweetNowText"] = value; } }

        [UserScopedSetting, DefaultSettingValue("False")]
        public bool ShouldRestoreDimensions { get { return (bool)this["ShouldRestoreDimensions"]; } set { this["ShouldRestoreDimensions"] = value; } }

        /// <summary>
        /// With the zero defaults, a window placed from these before anything is saved would be 0
        /// by 0 at the screen origin.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("0")]
        public double WindowLeft { get { return (double)this["WindowLeft"]; } set { this["WindowLeft"] = value; } }

        [UserScopedSetting, DefaultSettingValue("0")]
        public double WindowTop { get { return (double)this["WindowTop"]; } set { this["WindowTop"] = value; } }

        [UserScopedSetting, DefaultSettingValue("0")]
        public double WindowWidth { get { return (double)this["WindowWidth"]; } set { this["WindowWidth"] = value; } }

        [UserScopedSetting, DefaultSettingValue("0")]
        public double WindowHeight { get { return (double)this["WindowHeight"]; } set { this["WindowHeight"] = value; } }
    }
}
