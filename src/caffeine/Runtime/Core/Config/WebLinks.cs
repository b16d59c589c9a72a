/*
 * Fixed web addresses the client opens for help, legal pages, account settings and feedback. The
 * four request links differ only in their topic query value.
 */
namespace Caffeine.Runtime.Core.Config
{
    public static class WebLinks
    {
        /// <summary>
        /// These fields are static and not readonly, so they can be reassigned at runtime.
        /// </summary>
        public static string BaseUrl = "https://app.example";
        public static string HelpUrl = "https://admin.example/public/contact-us/request";
        public static string TermsOfServiceUrl = "https://admin.example/public/legal/terms";
        public static string PrivacyPolicyUrl = "https://admin.example/public/legal/privacy";
        public static string UserSettingsUrl = "https://admin.example/settings";
        public static string LeaveFeedbackURL = "https://admin.example/public/contact-us/request?topic=feedback";
        public static string RequestContentURL = "https://admin.example/public/contact-us/request?topic=content";
        public static string RequestFeatureURL = "https://admin.example/public/contact-us/request?topic=feature";
        public static string ReportBugURL = "https://admin.example/public/contact-us/request?topic=bug";
    }
}
