/*
 * Help panel with a problem report form and external links: the report click hides the button,
 * shows a spinner and starts a system information report, and the completion event restores the
 * form. Link handlers open fixed resource URLs in the browser, and the focus handlers show or hide
 * a placeholder over the empty text box.
 */
namespace caffeine
{
    using caffeine.Properties;
    using System;
    using System.Windows;
    using System.Windows.Controls;

    using System.Windows.Input;

    #region HelpPanel

    /// <summary>
    /// Interaction logic for HelpPanel.xaml
    /// </summary>
    public partial class HelpPanel : UserControl
    {
        public HelpPanel()
        {
            InitializeComponent();
            ReportAProblemTitle.Text = Properties.Resources.HelpReportAProblem;

            WhatHappenedDefaultText.Text = Properties.Resources.SettingsWhatHappened;
            ReportButton.Content = Properties.Resources.SettingsReportButtonText;

            ReportingInfo.Text = Properties.Resources.SettingsInfoGatherExplanation;
            GatheringInformation.Text = Properties.Resources.GatheringSystemInfoMessage;
        }

        private void ReportButton_Click(object sender, RoutedEventArgs e)
        {
            ReportButton.Visibility = Visibility.Hidden;
            ProcessingPanel.Visibility = Visibility.Visible;
            Spinner.Visibility = Visibility.Visible;
            // The text is read before the box is cleared, and the placeholder is shown again
            // because the box is now empty.
            var text = WhatHappenedTextBox.Text;
            WhatHappenedTextBox.Text = String.Empty;
            WhatHappenedDefaultText.Visibility = Visibility.Visible;

            // Subscribing before the report starts means a completion raised during
            // InitiateSoftwareReport itself is still handled.
            SystemInfo.SystemInformationReportComplete += SystemInfo_SystemInformationReportComplete;
            SystemInfo.InitiateSoftwareReport(text);

        }


        private void SystemInfo_SystemInformationReportComplete(object sender, EventArgs e)
        {
            // Each click subscribes once, and unsubscribing here keeps handlers from piling up
            // across repeated reports.
            SystemInfo.SystemInformationReportComplete -= SystemInfo_SystemInformationReportComplete;
           
            // Dispatcher.Invoke runs the visibility changes on the UI thread, whichever thread
            // raises the completion event.
            Application.Current.Dispatcher.Invoke(() =>
            {
                ProcessingPanel.Visibility = Visibility.Hidden;
                Spinner.Visibility = Visibility.Hidden;
                ReportButton.Visibility = Visibility.Visible;
            });
        }

        private void HelpCenterLink_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            HttpUtilities.LaunchBrowser(new Uri(Properties.Resources.http_HelpCenter));
        }

        private void SupportedGamesLink_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            HttpUtilities.LaunchBrowser(new Uri(Properties.Resources.http_SupportedGames));
        }

        private void CommunityGuidelinesLink_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            HttpUtilities.LaunchBrowser(new Uri(Properties.Resources.http_CommunityGuidelines));
        }

        private void DiscordLink_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            HttpUtilities.LaunchBrowser(new Uri(Properties.Resources.http_Discord));
        }

        private void WhatHappenedTextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            WhatHappenedDefaultText.Visibility = Visibility.Hidden;
        }

        private void WhatHappenedTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            // Null or empty text counts as not entered; whitespace-only text keeps the placeholder
            // hidden.
            var textHasBeenEntered = !(string.IsNullOrEmpty(WhatHappenedTextBox.Text));

            
            WhatHappenedDefaultText.Visibility = textHasBeenEntered ? Visibility.Hidden : Visibility.Visible;
        }
    }

    #endregion
}
